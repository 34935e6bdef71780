/*
 * Builds the value of a translated binding for a TranslateExtension. It clones the extension's
 * binding and gives the clone a converter. The converter first applies the caller's own converter,
 * then translates the resulting string, then applies StringFormat. A BindingTranslationHandler
 * inside the converter refreshes the binding when the language changes. When the target property
 * had no local value, a change notifier puts the binding back whenever that local value is cleared
 * again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;
using RalsaFen.Controls.MVVM;
using LorbeRel.Application.UIServices.Localization.Handlers;

namespace LorbeRel.MarkupExtensions.Helpers;

internal static class BindingTranslationHelper
{
    /// <summary>
    /// Reflection is used to reach BindingBase's non-public Clone method, which takes the binding
    /// mode as its single argument.
    /// </summary>
    private static readonly MethodInfo _bindingCloneMethodInfo =
        typeof(BindingBase).GetMethod("Clone", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>
    /// Keeps each notifier alive for as long as its target object lives.
    /// </summary>
    private static readonly ConditionalWeakTable<DependencyObject, List<PropertyChangeNotifier>> _notifiers = new();

    internal static object Create(TranslateExtension extension, IServiceProvider serviceProvider, IProvideValueTarget target)
    {
        // The translation converter is set on this clone, while extension.Binding keeps its own
        // Converter, which Convert calls later.
        var binding = (Binding)_bindingCloneMethodInfo.Invoke(extension.Binding, [extension.Binding.Mode]);
        // Both casts throw InvalidCastException unless the target is a dependency property on a
        // DependencyObject.
        var targetObject = (DependencyObject)target.TargetObject;
        var targetProperty = (DependencyProperty)target.TargetProperty;

        // Binding that was set for a given property might be replaced by itself, so we need to detect
        // change and set the binding again
        if (targetObject.ReadLocalValue(targetProperty).Equals(DependencyProperty.UnsetValue))
        {
            var notifier = new PropertyChangeNotifier(targetObject, targetProperty.Name);
            _notifiers.GetOrCreateValue(targetObject).Add(notifier);
            notifier.ValueChanged += (_, _) =>
            {
                // The binding is set again only while the property still has no local value, so a
                // value that was assigned explicitly is left alone.
                if (targetObject.ReadLocalValue(targetProperty).Equals(DependencyProperty.UnsetValue))
                {
                    BindingOperations.SetBinding(targetObject, targetProperty, binding);
                }
            };
        }

        // The handler captures the same target, so its language-change refresh makes this
        // converter run again.
        binding.Converter = new TranslationConverter(new BindingTranslationHandler(target), extension);

        ((BindingExpression)binding.ProvideValue(serviceProvider)).UpdateTarget();

        // Get the binding value after the converter is assigned.
        return binding.ProvideValue(serviceProvider);
    }

    private class TranslationConverter(TranslationHandlerBase handler, TranslateExtension extension) : IValueConverter
    {
        private TranslateExtension _extension = extension;
        private readonly TranslationHandlerBase _handler = handler;
        private readonly BrareVan.UI.Localization.TranslationManager _translationManager = BrareVan.UI.Localization.TranslationManagerProvider.GetSingletonManager();

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The caller's converter runs first and receives the caller's ConverterParameter, not
            // the parameter passed to this method.
            if (_extension.Binding?.Converter is not null)
            {
                value = _extension.Binding.Converter.Convert(value, targetType, _extension.Binding.ConverterParameter, culture);
            }

            var result = _translationManager.Translate(value?.ToString());

            // For example, a StringFormat of "Status: {0}" with a translated text of "Ready"
            // returns "Status: Ready".
            if (!string.IsNullOrEmpty(_extension.StringFormat))
            {
                result = string.Format(_extension.StringFormat, result);
            }

            return result;
        }

        /// <summary>
        /// The translated binding is one-way, so converting back is not supported.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
