using System;
using System.Windows.Markup;

namespace WizardSteps;

/// <summary>
/// XAML markup extension that takes an object of the given type from the app's container, e.g.
/// DataContext="{wizardSteps:DISource Type=local:SomeViewModel}". The app sets Resolver at start.
/// </summary>
public class DISource : MarkupExtension
{
    public static Func<Type, object> Resolver { get; set; }

    public Type Type { get; set; }

    public override object ProvideValue(IServiceProvider serviceProvider) => Resolver?.Invoke(Type);
}
