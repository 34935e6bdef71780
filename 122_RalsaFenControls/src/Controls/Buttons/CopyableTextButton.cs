/*
 * A Button subclass whose click copies PrimaryText followed directly by SecondaryText to the
 * clipboard. Its other properties, such as hover colour, tooltip texts and a text style, are only
 * stored as dependency properties for its style. The click handler is attached each time the
 * template is applied.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace RalsaFen.Controls.Controls.Buttons
{
    public class CopyableTextButton : Button
    {
        /// <summary>
        /// All six properties have no default value, so each is null until set.
        /// </summary>
        public static readonly DependencyProperty HoverColorProperty = DependencyProperty.Register(
              "HoverColor",
              typeof(Brush),
              typeof(CopyableTextButton),
              new PropertyMetadata());

        public static readonly DependencyProperty PrimaryTextProperty = DependencyProperty.Register(
            "PrimaryText",
            typeof(string),
            typeof(CopyableTextButton),
            new PropertyMetadata());

        public static readonly DependencyProperty SecondaryTextProperty = DependencyProperty.Register(
            "SecondaryText",
            typeof(string),
            typeof(CopyableTextButton),
            new PropertyMetadata());

        public static readonly DependencyProperty TooltipTextProperty = DependencyProperty.Register(
            "TooltipText",
            typeof(string),
            typeof(CopyableTextButton),
            new PropertyMetadata());

        public static readonly DependencyProperty CopiedTooltipTextProperty = DependencyProperty.Register(
            "CopiedTooltipText",
            typeof(string),
            typeof(CopyableTextButton),
            new PropertyMetadata());

        public static readonly DependencyProperty TextBlockStyleProperty = DependencyProperty.Register(
            "TextBlockStyle",
            typeof(Style),
            typeof(CopyableTextButton),
            new PropertyMetadata());

        public override void OnApplyTemplate()
        {
            // Removing before adding keeps a single Click subscription however often the template
            // is applied.
            Click -= CopyableTextButton_Click;
            Click += CopyableTextButton_Click;
        }

        static CopyableTextButton()
        {
            // Points the default style key at this type so the theme style for CopyableTextButton
            // is looked up.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(CopyableTextButton),
                new FrameworkPropertyMetadata(typeof(CopyableTextButton)));
        }

        public Brush HoverColor
        {
            get => (Brush)GetValue(HoverColorProperty);
            set => SetValue(HoverColorProperty, value);
        }

        public string PrimaryText
        {
            get => (string)GetValue(PrimaryTextProperty);
            set => SetValue(PrimaryTextProperty, value);
        }

        public string SecondaryText
        {
            get => (string)GetValue(SecondaryTextProperty);
            set => SetValue(SecondaryTextProperty, value);
        }

        public string TooltipText
        {
            get => (string)GetValue(TooltipTextProperty);
            set => SetValue(TooltipTextProperty, value);
        }

        public string CopiedTooltipText
        {
            get => (string)GetValue(CopiedTooltipTextProperty);
            set => SetValue(CopiedTooltipTextProperty, value);
        }

        public Style TextBlockStyle
        {
            get => (Style)GetValue(TextBlockStyleProperty);
            set => SetValue(TextBlockStyleProperty, value);
        }

        private void CopyableTextButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // String concatenation treats null as empty: "ab" with a null SecondaryText copies
                // "ab", and two nulls give an empty string.
                Clipboard.SetDataObject(PrimaryText + SecondaryText);
            }
            catch
            {
            }
        }
    }
}
