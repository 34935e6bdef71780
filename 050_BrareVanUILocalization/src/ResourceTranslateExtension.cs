/*
 * XAML markup extension that turns either a key or a binding into a live translated value: with a
 * binding it translates the bound value, otherwise it translates the key.
 */
using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using BrareVan.UI.Localization.Internal;

namespace BrareVan.UI.Localization;

public class ResourceTranslateExtension : MarkupExtension
{
    public ResourceTranslateExtension()
        => Key = null;
    
    /// <summary>
    /// An enum key is used by its member name, so Save becomes the key "Save".
    /// </summary>
    public ResourceTranslateExtension(Enum key, string stringFormat)
    {
        Key = key.ToString();
        StringFormat = stringFormat;
    }

    public ResourceTranslateExtension(Enum key)
        => Key = key.ToString();
    
    public ResourceTranslateExtension(Binding binding)
    {
        Binding = binding;
        Key = null;
    }
    
    /// <summary>
    /// Lets the XAML writer map these properties back to constructor parameters.
    /// </summary>
    [ConstructorArgument("key")]
    public string? Key { get; set; }
    
    [ConstructorArgument("stringFormat")]
    public string? StringFormat { get; set; } = "{0}";
    
    [ConstructorArgument("binding")]
    public Binding? Binding { get; }
    
    public override object ProvideValue(IServiceProvider serviceProvider)
    {
        IProvideValueTarget target = (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget))!;

        // Inside a template the target is a shared placeholder, so the extension returns itself to
        // be evaluated again when the template is applied.
        if (target.TargetObject.GetType().FullName == "System.Windows.SharedDp")
        {
            return this;
        }

        return Binding is not null
            ? TranslationHelper.CreateFromBinding(this, serviceProvider, target)
            : TranslationHelper.CreateFromString(this, serviceProvider);
    }
}
