/*
 * Renders a token list as the block's inlines. Plain and bold tokens become runs, and link tokens
 * become hyperlinks whose clicks bubble out as one routed Click carrying that token's link and
 * analytics key. Assigning TextTokens fires the static change callback, which passes the new
 * sequence to OnTextTokensChanged to clear Inlines and rebuild them in token order. The three
 * style properties have no change callback and are read only during that rebuild, so changing them
 * later does not restyle inlines that already exist.
 */
namespace RalsaFen.Controls.Controls.DynamicContent
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;

    public class DynamicTextBlock : TextBlock
    {
        /// <summary>
        /// Applied to runs built from BoldTextToken when not null; otherwise the run keeps its
        /// default styling.
        /// </summary>
        public Style BoldRunStyle
        {
            get => (Style)GetValue(BoldRunStyleProperty);
            set => SetValue(BoldRunStyleProperty, value);
        }

        public Style PlainTextStyle
        {
            get => (Style)GetValue(PlainTextStyleProperty);
            set => SetValue(PlainTextStyleProperty, value);
        }

        public Style HyperlinkStyle
        {
            get => (Style)GetValue(HyperlinkStyleProperty);
            set => SetValue(HyperlinkStyleProperty, value);
        }

        /// <summary>
        /// The rebuild is tied to the property, not to the collection's own change notifications,
        /// so only assigning a different collection refreshes the text; adding or removing items in
        /// the current collection leaves the inlines as they are.
        /// </summary>
        public ObservableCollection<TextToken> TextTokens
        {
            get => (ObservableCollection<TextToken>)GetValue(TextTokensProperty);
            set => SetValue(TextTokensProperty, value);
        }

        public static readonly DependencyProperty TextTokensProperty =
            DependencyProperty.Register(
                nameof(TextTokens),
                typeof(ObservableCollection<TextToken>),
                typeof(DynamicTextBlock),
                new UIPropertyMetadata(null, OnPropertyChanged));

        /// <summary>
        /// A bubbling event raised with HyperlinkClickedEventArgs whenever any link inline is
        /// clicked; handlers cast the args to read Link and AnalyticsKey.
        /// </summary>
        public static readonly RoutedEvent ClickEvent =
            EventManager.RegisterRoutedEvent(
                "Click",
                RoutingStrategy.Bubble,
                typeof(RoutedEventHandler),
                typeof(DynamicTextBlock));

        public static readonly DependencyProperty BoldRunStyleProperty =
            DependencyProperty.Register(
                nameof(BoldRunStyle),
                typeof(Style),
                typeof(DynamicTextBlock),
                new PropertyMetadata(null));

        public static readonly DependencyProperty HyperlinkStyleProperty =
            DependencyProperty.Register(
                nameof(HyperlinkStyle),
                typeof(Style),
                typeof(DynamicTextBlock),
                new PropertyMetadata(null));

        public static readonly DependencyProperty PlainTextStyleProperty =
            DependencyProperty.Register(
                nameof(PlainTextStyle),
                typeof(Style),
                typeof(DynamicTextBlock),
                new PropertyMetadata(null));

        public event RoutedEventHandler Click
        {
            add => AddHandler(ClickEvent, value);
            remove => RemoveHandler(ClickEvent, value);
        }

        /// <summary>
        /// A null collection fails the pattern test and returns early, so the previously built
        /// inlines stay displayed.
        /// </summary>
        private static void OnPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var dynamicTextBlock = (DynamicTextBlock)sender;
            if (e.NewValue is not IEnumerable<TextToken> newTextTokens)
            {
                return;
            }

            dynamicTextBlock.OnTextTokensChanged(newTextTokens);
        }

        private void OnTextTokensChanged(IEnumerable<TextToken> textTokens)
        {
            // Clearing first makes every assignment a full rebuild rather than an append to the
            // old text.
            this.Inlines.Clear();
            foreach (var textToken in textTokens)
            {
                // Tokens that match none of the three cases, such as a bare TextToken, are skipped
                // and add no text.
                switch (textToken)
                {
                    case PlainTextToken plainStringToken:
                        Run run = new Run
                        (
                           plainStringToken.Text
                        );

                        if (this.PlainTextStyle is not null)
                        {
                            run.Style = this.PlainTextStyle;
                        }

                        this.Inlines.Add(run);
                        break;
                    case BoldTextToken boldStringToken:
                        Run textBoldRun = new Run
                        (
                            boldStringToken.Text
                        );

                        if (this.BoldRunStyle is not null)
                        {
                            textBoldRun.Style = this.BoldRunStyle;
                        }

                        this.Inlines.Add(textBoldRun);
                        break;
                    case HyperlinkTextToken hyperlinkTextToken:
                        Hyperlink hyperlink = new Hyperlink
                        (
                            new Run(hyperlinkTextToken.Text)
                        );
                        // The lambda captures this iteration's token, so each link reports its own
                        // Link and AnalyticsKey. The event is raised from the DynamicTextBlock
                        // rather than the Hyperlink, so listeners attach to the block's Click.
                        hyperlink.Click += (sender, args) =>
                        {
                            this.RaiseEvent(new HyperlinkClickedEventArgs(hyperlinkTextToken.Link, hyperlinkTextToken.AnalyticsKey, ClickEvent, this));
                        };

                        if (this.HyperlinkStyle is not null)
                        {
                            hyperlink.Style = this.HyperlinkStyle;
                        }

                        this.Inlines.Add(hyperlink);

                        // Setting DataContext to the token lets bindings inside HyperlinkStyle
                        // read token properties such as Link.
                        hyperlink.DataContext = hyperlinkTextToken;
                        break;
                }
            }
        }

    }
}
