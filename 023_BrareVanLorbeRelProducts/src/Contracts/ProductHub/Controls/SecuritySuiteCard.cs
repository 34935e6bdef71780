/*
 * A lookless WPF card control: its visuals come from a style keyed by its own type, and it exposes
 * content, a command, availability and badge state as dependency properties for that style to
 * bind. If it is placed under a ContentPresenter while it has no Style, it takes a Style stored in
 * that presenter's Tag, so the container can decide how the card looks.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BrareVan.LorbeRel.Products.Contracts.ProductHub.Controls
{
    public class SecuritySuiteCard : Control
    {
        static SecuritySuiteCard()
        {
            // Makes the default style lookup use this type as the key instead of Control's;
            // without it the card would fall back to Control's style and show no template.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SecuritySuiteCard), new FrameworkPropertyMetadata(typeof(SecuritySuiteCard)));
            // The card itself is neither a tab stop nor a focus target; focus goes to focusable
            // elements inside its template.
            FocusableProperty.OverrideMetadata(typeof(SecuritySuiteCard), new FrameworkPropertyMetadata(false));
        }

        public Image Image
        {
            get => (Image)GetValue(ImageProperty);
            set => SetValue(ImageProperty, value);
        }

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string Subtitle
        {
            get => (string)GetValue(SubtitleProperty);
            set => SetValue(SubtitleProperty, value);
        }

        public DataTemplate SubtitleCustomTemplate
        {
            get => (DataTemplate)GetValue(SubtitleCustomTemplateProperty);
            set => SetValue(SubtitleCustomTemplateProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public bool IsAvailable
        {
            get => (bool)GetValue(IsAvailableProperty);
            set => SetValue(IsAvailableProperty, value);
        }

        public bool ShowRightChevron
        {
            get => (bool)GetValue(ShowRightChevronProperty);
            set => SetValue(ShowRightChevronProperty, value);
        }

        public bool? BadgeIsOn
        {
            get => (bool?)GetValue(BadgeIsOnProperty);
            set => SetValue(BadgeIsOnProperty, value);
        }

        public string BadgeText
        {
            get => (string)GetValue(BadgeTextProperty);
            set => SetValue(BadgeTextProperty, value);
        }

        protected override void OnVisualParentChanged(DependencyObject oldParent)
        {
            base.OnVisualParentChanged(oldParent);

            // A Style that is already set is kept, so a card styled directly, or one that took a
            // Tag style earlier, never has it replaced when it is reparented.
            if (Style is not null)
            {
                return;
            }

            // Only a direct ContentPresenter parent is read, such as the one an ItemsControl
            // generates for each item; any other parent, or none after detaching, gives null.
            var containerStyle = System.Windows.Media.VisualTreeHelper.GetParent(this) as ContentPresenter;
            // The Tag must hold a Style instance; null or any other value leaves Style unset.
            if (containerStyle?.Tag is Style style)
            {
                Style = style;
            }
        }

        /// <summary>
        /// Typed as an Image element rather than an image source, so one instance can have only one
        /// visual parent and can't appear in two cards at once.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
            nameof(Image),
            typeof(Image),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(null));

        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            nameof(Title),
            typeof(string),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SubtitleProperty = DependencyProperty.Register(
            nameof(Subtitle),
            typeof(string),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(string.Empty));

        public static readonly DependencyProperty SubtitleCustomTemplateProperty = DependencyProperty.Register(
            nameof(SubtitleCustomTemplate),
            typeof(DataTemplate),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(null));

        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command),
            typeof(ICommand),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(null));

        /// <summary>
        /// Defaults to true, so an unbound card counts as available; ShowRightChevron below
        /// defaults the same way.
        /// </summary>
        public static readonly DependencyProperty IsAvailableProperty = DependencyProperty.Register(
            nameof(IsAvailable),
            typeof(bool),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ShowRightChevronProperty = DependencyProperty.Register(
            nameof(ShowRightChevron),
            typeof(bool),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(true));

        /// <summary>
        /// Nullable with a null default, which gives the template a third badge state besides on
        /// and off.
        /// </summary>
        public static readonly DependencyProperty BadgeIsOnProperty = DependencyProperty.Register(
            nameof(BadgeIsOn),
            typeof(bool?),
            typeof(SecuritySuiteCard),
            new PropertyMetadata(null));

        /// <summary>
        /// default(string) is null, unlike Title and Subtitle, which start as an empty string.
        /// </summary>
        public static readonly DependencyProperty BadgeTextProperty =
            DependencyProperty.Register(
                nameof(BadgeText),
                typeof(string),
                typeof(SecuritySuiteCard),
                new PropertyMetadata(default(string)));
    }
}
