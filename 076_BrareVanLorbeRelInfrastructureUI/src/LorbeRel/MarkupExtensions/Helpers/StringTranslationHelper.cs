/*
 * Builds a one-way binding to the Value property of a StringTranslationHandler created for the
 * extension's key, with the extension's StringFormat applied by the binding itself.
 */
using System;
using System.Windows.Data;
using System.Windows.Markup;
using LorbeRel.Application.UIServices.Localization.Handlers;

namespace LorbeRel.MarkupExtensions.Helpers;

internal static class StringTranslationHelper
{
    public static object Create(TranslateExtension extension, IServiceProvider serviceProvider, IProvideValueTarget target)
    {
        // Key.ToString() throws when Key is null.
        return new Binding("Value")
        {
            Source = new StringTranslationHandler(target, extension.Key.ToString()),
            Mode = BindingMode.OneWay,
            StringFormat = extension.StringFormat
        }.ProvideValue(serviceProvider);
    }
}
