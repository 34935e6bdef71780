/*
 * Extends the WPF text box with optional search and clear buttons taken from the control template,
 * Enter-to-search, delayed regular-expression validation that sets IsError, and screen-reader
 * announcements while an error is shown. OnApplyTemplate wires everything: it finds the template
 * parts by name, hooks text changes and key presses, and validates once. Each text change restarts
 * a shared DispatcherTimer, and its tick runs RunRegexValidation. While IsError is true, each
 * change also raises an automation notification carrying the help text that the custom peer builds
 * from ErrorMessage.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using RalsaFen.Controls.Controls.Buttons;
using RalsaFen.Controls.Controls.InputFields.Accessibility;

namespace RalsaFen.Controls.Controls.InputFields
{
    /// <summary>
    /// Represents a standard input control for single line text, with search button by default
    /// </summary>
    public class TextBox : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// These must match the x:Name values in the control template. A part that is missing or is
        /// not an IconButton becomes null, and its wiring is skipped.
        /// </summary>
        private const string ClearButtonName = "ClearTextButton";
        private const string SearchButtonName = "SearchButtonName";
        private const string TextContainerName = "PART_ContentHost";

        private IconButton _searchButton;
        private IconButton _clearButton;
        /// <summary>
        /// Created on the first text change that has a validation pattern, then reused. Its
        /// Interval is read from TypingDelayInMilliseconds only at creation.
        /// </summary>
        private DispatcherTimer _typingTimer;

        /// <summary>
        /// Both events bubble, so a parent element can handle them without a direct reference to
        /// this box.
        /// </summary>
        private static readonly RoutedEvent ClearClickedEvent = EventManager.RegisterRoutedEvent(
            "ClearClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextBox));

        private static readonly RoutedEvent SearchClickedEvent = EventManager.RegisterRoutedEvent(
            "SearchClicked", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TextBox));

        public static readonly DependencyProperty SuggestionProperty =
            DependencyProperty.Register(nameof(Suggestion), typeof(string), typeof(TextBox), new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty IsSearchBoxProperty =
            DependencyProperty.Register(nameof(IsSearchBox), typeof(bool), typeof(TextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty IsErrorProperty =
            DependencyProperty.Register(nameof(IsError), typeof(bool), typeof(TextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty ToolTipTextProperty =
            DependencyProperty.Register(nameof(ToolTipText), typeof(string), typeof(TextBox), new PropertyMetadata(null));

        /// <summary>
        /// The default message is what the automation peer puts in front of the help text when no
        /// ErrorMessage is set.
        /// </summary>
        public static readonly DependencyProperty ErrorMessageProperty =
            DependencyProperty.Register(nameof(ErrorMessage), typeof(string), typeof(TextBox), new PropertyMetadata("Unknown error"));

        public static readonly DependencyProperty ShowMessageIfErrorProperty =
            DependencyProperty.Register(nameof(ShowMessageIfError), typeof(bool), typeof(TextBox), new PropertyMetadata(true));

        public static readonly DependencyProperty InputValidationPatternProperty =
            DependencyProperty.Register(nameof(InputValidationPattern), typeof(string), typeof(TextBox), new PropertyMetadata(null));

        /// <summary>
        /// With the default of 0, the timer interval is zero, so validation runs on the next
        /// dispatcher pass after a change rather than after a pause.
        /// </summary>
        public static readonly DependencyProperty TypingDelayInMillisecondsProperty =
            DependencyProperty.Register(nameof(TypingDelayInMilliseconds), typeof(int), typeof(TextBox), new PropertyMetadata(0));

        public static readonly DependencyProperty ClearOnUnloadedProperty =
                   DependencyProperty.Register(nameof(ClearOnUnloaded), typeof(bool), typeof(TextBox), new PropertyMetadata(false));

        static TextBox()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(typeof(TextBox)));
        }

        /// <summary>
        /// Allows access into the object's peer so that the control can be empowered for AutomationServices
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new Accessibility.TextBoxAutomationPeer(this);
        }

        /// <summary>
        /// Gets or sets the clear on unloaded flag.
        /// </summary>
        /// <value>
        /// The clear on unloaded flag.
        /// </value>
        public bool ClearOnUnloaded
        {
            get => (bool)GetValue(ClearOnUnloadedProperty);
            set => SetValue(ClearOnUnloadedProperty, value);
        }

        /// <summary>
        /// Gets or sets the amount of time in milliseconds the user must stop typing before input validation occurs.
        /// </summary>
        public int TypingDelayInMilliseconds
        {
            get => (int)GetValue(TypingDelayInMillisecondsProperty);
            set => SetValue(TypingDelayInMillisecondsProperty, value);
        }

        /// <summary>
        /// Configures the RoutedEvent for the Clear Clicked event.
        /// </summary>
        public event RoutedEventHandler ClearClicked
        {
            add => AddHandler(ClearClickedEvent, value);
            remove => RemoveHandler(ClearClickedEvent, value);
        }

        /// <summary>
        /// Configures the RoutedEvent for the Search Clicked event.
        /// </summary>
        public event RoutedEventHandler SearchClicked
        {
            add => AddHandler(SearchClickedEvent, value);
            remove => RemoveHandler(SearchClickedEvent, value);
        }

        public string InputValidationPattern
        {
            get => (string)GetValue(InputValidationPatternProperty);
            set => SetValue(InputValidationPatternProperty, value);
        }

        public bool ShowMessageIfError
        {
            get => (bool)GetValue(ShowMessageIfErrorProperty);
            set => SetValue(ShowMessageIfErrorProperty, value);
        }

        public string ErrorMessage
        {
            get => (string)GetValue(ErrorMessageProperty);
            set => SetValue(ErrorMessageProperty, value);
        }

        public bool IsError
        {
            get => (bool)GetValue(IsErrorProperty);
            set => SetValue(IsErrorProperty, value);
        }

        public string ToolTipText
        {
            get => (string)GetValue(ToolTipTextProperty);
            set => SetValue(ToolTipTextProperty, value);
        }

        public string Suggestion
        {
            get => (string)GetValue(SuggestionProperty);
            set => SetValue(SuggestionProperty, value);
        }

        public bool IsSearchBox
        {
            get => (bool)GetValue(IsSearchBoxProperty);
            set => SetValue(IsSearchBoxProperty, value);
        }

        public TextBox()
        {
            Unloaded += OnUnloaded;
        }

        /// <summary>
        /// Clear() sets the text to empty, which raises TextChanged and so can restart validation.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (ClearOnUnloaded)
            {
                Clear();
            }
        }

        public override void OnApplyTemplate()
        {
            _searchButton = Template.FindName(SearchButtonName, this) as IconButton;
            _clearButton = Template.FindName(ClearButtonName, this) as IconButton;

            // The handler is added each time the template is applied.
            TextChanged += (sender, args) => HandleTextChanged();

            if (Template.FindName(TextContainerName, this) is ScrollViewer textBox)
            {
                // KeyDown from the inner text editor bubbles up to the content host, so Enter is
                // caught there.
                HandleKeyDown(textBox);
            }

            if (_searchButton is not null)
            {
                _searchButton.Click += (sender, args) => RaiseEvent(new RoutedEventArgs(SearchClickedEvent));
            }

            if (_clearButton is not null)
            {
                // Clear runs before the event is raised, so ClearClicked handlers already see
                // empty text.
                _clearButton.Click += (sender, args) =>
                {
                    Clear();
                    RaiseEvent(new RoutedEventArgs(ClearClickedEvent));
                };
            }

            // Validating once here marks text that was set before the template loaded, without
            // waiting for the next edit.
            RunRegexValidation();
            base.OnApplyTemplate();
        }

        private void HandleTextChanged()
        {
            if (!string.IsNullOrWhiteSpace(InputValidationPattern))
            {
                // Without a non-blank pattern no timer is created and IsError is left as it was.
                if (_typingTimer is null)
                {
                    _typingTimer = new DispatcherTimer
                    {
                        Interval = TimeSpan.FromMilliseconds(TypingDelayInMilliseconds)
                    };

                    _typingTimer.Tick += ValidateInput;
                }

                // Stop followed by Start restarts the countdown, so validation waits for a pause
                // in typing. For example, with a delay of 500 and keystrokes at 0, 200 and 400 ms,
                // validation runs once at about 900 ms.
                _typingTimer.Stop();
                _typingTimer.Start();
            }

            if (IsError)
            {
                // FromElement returns only a peer that already exists, so nothing is announced
                // until an automation client has created one. GetHelpText goes through the custom
                // peer and so includes ErrorMessage.
                if (UIElementAutomationPeer.FromElement(this) is System.Windows.Automation.Peers.TextBoxAutomationPeer peer)
                {
                    peer.RaiseNotificationEvent(
                        AutomationNotificationKind.Other,
                        AutomationNotificationProcessing.CurrentThenMostRecent,
                        peer.GetHelpText(),
                        string.Empty);
                }
            }
        }

        private void HandleKeyDown(ScrollViewer textBox)
        {
            textBox.KeyDown += (sender, args) =>
            {
                // Enter pressed while one of the buttons has focus belongs to that button and must
                // not also raise a search.
                if ((_searchButton is not null && _searchButton.IsFocused) || (_clearButton is not null && _clearButton.IsFocused))
                {
                    return;
                }

                // Enter raises SearchClicked only when IsSearchBox is true. Otherwise the key gets
                // normal text box handling.
                if (args.Key == Key.Enter && IsSearchBox)
                {
                    RaiseEvent(new RoutedEventArgs(SearchClickedEvent));
                }
            };
        }

        private void ValidateInput(object sender, EventArgs e)
        {
            if (sender is not DispatcherTimer timer)
            {
                return;
            }

            // Stopping the timer makes each pause in typing produce exactly one validation.
            timer.Stop();
            RunRegexValidation();
        }

        private void RunRegexValidation()
        {
            if (!string.IsNullOrWhiteSpace(InputValidationPattern))
            {
                // IsMatch looks for the pattern anywhere in the text unless the pattern is
                // anchored. For example, the pattern \d on "ab1" matches, so IsError becomes
                // false, while "abc" sets it to true.
                IsError = !Regex.IsMatch(Text, InputValidationPattern);
            }
        }
    }
}
