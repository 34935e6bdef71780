using System.Windows;

namespace RalsaFen.Controls.Controls.Buttons;

/// <summary>Call-to-action button of the older screens; looks come from its style.</summary>
public class CtaButton : System.Windows.Controls.Button
{
    static CtaButton() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CtaButton), new FrameworkPropertyMetadata(typeof(CtaButton)));
}

/// <summary>Second-version call-to-action button.</summary>
public class CtaButtonV2 : System.Windows.Controls.Button
{
    static CtaButtonV2() => DefaultStyleKeyProperty.OverrideMetadata(typeof(CtaButtonV2), new FrameworkPropertyMetadata(typeof(CtaButtonV2)));
}

/// <summary>Primary button of the older screens.</summary>
public class PrimaryButton : System.Windows.Controls.Button
{
    static PrimaryButton() => DefaultStyleKeyProperty.OverrideMetadata(typeof(PrimaryButton), new FrameworkPropertyMetadata(typeof(PrimaryButton)));
}

/// <summary>Second-version primary button.</summary>
public class PrimaryButtonV2 : System.Windows.Controls.Button
{
    static PrimaryButtonV2() => DefaultStyleKeyProperty.OverrideMetadata(typeof(PrimaryButtonV2), new FrameworkPropertyMetadata(typeof(PrimaryButtonV2)));
}

/// <summary>Button without chrome.</summary>
public class PlainButton : System.Windows.Controls.Button
{
    static PlainButton() => DefaultStyleKeyProperty.OverrideMetadata(typeof(PlainButton), new FrameworkPropertyMetadata(typeof(PlainButton)));
}
