/*
 * Provides an onboarding card with a header, body text and an image, each held as a dependency
 * property. The ContentProperty attribute makes an Image written between the card's tags in XAML
 * fill the Image property.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Views.Controls;

[ContentProperty(nameof(ThreatProtectionOnboardingVerticalCard.Image))]
public class ThreatProtectionOnboardingVerticalCard: UserControl
{
    public static readonly DependencyProperty HeaderTextProperty =
        DependencyProperty.Register("HeaderText", typeof(string),
            typeof(ThreatProtectionOnboardingVerticalCard), new PropertyMetadata (null)
);

    public static readonly DependencyProperty BodyTextProperty =
        DependencyProperty.Register("BodyText", typeof(string),
            typeof(ThreatProtectionOnboardingVerticalCard), new PropertyMetadata (null)
);

    /// <summary>
    /// The property takes an Image element, not an ImageSource, so callers pass a ready-made
    /// control. It defaults to null.
    /// </summary>
    public static readonly DependencyProperty ImageProperty =
        DependencyProperty.Register("Image", typeof(Image),
            typeof(ThreatProtectionOnboardingVerticalCard), new PropertyMetadata (null)
);

    public string HeaderText
    {
        get => (string)GetValue(HeaderTextProperty);
        set => SetValue(HeaderTextProperty, value);
    }

    public string BodyText
    {
        get => (string)GetValue(BodyTextProperty);
        set => SetValue(BodyTextProperty, value);
    }

    public Image Image
    {
        get => (Image)GetValue(ImageProperty);
        set => SetValue(ImageProperty, value);
    }
}
