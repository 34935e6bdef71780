/*
 * While IsPulsing is true, replaces an element's background-like brush with a shared skeleton
 * brush, and puts the element's own value back when it is turned off. Turning it on attaches a
 * private Pulse object, which enables a SkeletonPulseSubscription for the element. The brush is
 * swapped once the element is initialized. Turning it off detaches that object, which restores a
 * binding, a dynamic resource reference or a plain local value as it was before.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Shapes;
using BrareVan.UI.Aurora.Controls.Controls.Layout.Skeleton;

namespace BrareVan.UI.Aurora.Controls.Behaviors;

public static class SkeletonBehavior
{
    public static readonly DependencyProperty IsPulsingProperty = DependencyProperty.RegisterAttached(
        "IsPulsing",
        typeof(bool),
        typeof(SkeletonBehavior),
        new PropertyMetadata(false, OnIsPulsingChanged));

    private static readonly DependencyProperty PulseProperty = DependencyProperty.RegisterAttached(
        "Pulse",
        typeof(Pulse),
        typeof(SkeletonBehavior));

    public static bool GetIsPulsing(DependencyObject dependencyObject)
    {
        return (bool)dependencyObject.GetValue(IsPulsingProperty);
    }

    public static void SetIsPulsing(DependencyObject dependencyObject, bool value)
    {
        dependencyObject.SetValue(IsPulsingProperty, value);
    }

    private static void OnIsPulsingChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
    {
        if (dependencyObject is not FrameworkElement element)
        {
            return;
        }

        if (element.GetValue(PulseProperty) is Pulse previous)
        {
            previous.Detach();
            element.ClearValue(PulseProperty);
        }

        // Element types without a known brush property get no Pulse and no subscription.
        if (e.NewValue is true && FindBrushProperty(element) is { } brushProperty)
        {
            element.SetValue(PulseProperty, new Pulse(element, brushProperty));
        }
    }

    /// <summary>
    /// Cases are tried in order; an element of any other type yields null.
    /// </summary>
    private static DependencyProperty? FindBrushProperty(FrameworkElement element)
    {
        return element switch
        {
            Shape => Shape.FillProperty,
            Border => Border.BackgroundProperty,
            Panel => Panel.BackgroundProperty,
            Control => Control.BackgroundProperty,
            TextBlock => TextBlock.BackgroundProperty,
            _ => null,
        };
    }

    private sealed class Pulse
    {
        private readonly FrameworkElement _element;
        private readonly DependencyProperty _brushProperty;
        private readonly SkeletonPulseSubscription _subscription;

        private bool _isBrushApplied;
        private object _originalLocalValue = DependencyProperty.UnsetValue;

        public Pulse(FrameworkElement element, DependencyProperty brushProperty)
        {
            _element = element;
            _brushProperty = brushProperty;
            _subscription = new SkeletonPulseSubscription(element) { IsEnabled = true };

            // Before initialization, markup may still be setting the brush, so the swap waits for
            // Initialized in order to capture the final local value.
            if (element.IsInitialized)
            {
                ApplyBrush();
            }
            else
            {
                element.Initialized += OnInitialized;
            }
        }

        /// <summary>
        /// Restores only if the brush was actually swapped; an element detached before
        /// initialization is left untouched.
        /// </summary>
        public void Detach()
        {
            _element.Initialized -= OnInitialized;
            _subscription.Detach();

            if (_isBrushApplied)
            {
                RestoreOriginalValue();
            }
        }

        private void OnInitialized(object? sender, EventArgs e)
        {
            _element.Initialized -= OnInitialized;
            ApplyBrush();
        }

        private void ApplyBrush()
        {
            // ReadLocalValue returns a binding or resource expression itself rather than its
            // current value, which lets RestoreOriginalValue rebuild it.
            _originalLocalValue = _element.ReadLocalValue(_brushProperty);
            // Setting a value replaces any binding or resource reference on the property.
            _element.SetValue(_brushProperty, SkeletonPulse.Brush);
            _isBrushApplied = true;
        }

        private void RestoreOriginalValue()
        {
            // With no local value before, clearing lets styles and inheritance apply again.
            if (_originalLocalValue == DependencyProperty.UnsetValue)
            {
                _element.ClearValue(_brushProperty);
                return;
            }

            switch (_originalLocalValue)
            {
                // This case must come before Expression, because binding expressions derive from
                // it. Setting the original binding again creates a fresh expression.
                case BindingExpressionBase binding:
                    BindingOperations.SetBinding(_element, _brushProperty, binding.ParentBindingBase);
                    break;
                case Expression expression:
                    // Other expressions are restored only if they convert back to a dynamic
                    // resource key; otherwise the property is cleared.
                    if (TryGetDynamicResourceKey(expression, out var resourceKey))
                    {
                        _element.SetResourceReference(_brushProperty, resourceKey);
                    }
                    else
                    {
                        _element.ClearValue(_brushProperty);
                    }

                    break;
                default:
                    _element.SetValue(_brushProperty, _originalLocalValue);
                    break;
            }
        }

        /// <summary>
        /// A failed conversion throws one of the two caught exceptions and means the expression is
        /// not a dynamic resource reference.
        /// </summary>
        private static bool TryGetDynamicResourceKey(Expression expression, out object? resourceKey)
        {
            resourceKey = null;
            try
            {
                if (new ResourceReferenceExpressionConverter().ConvertTo(
                        expression,
                        typeof(MarkupExtension)) is DynamicResourceExtension extension)
                {
                    resourceKey = extension.ResourceKey;
                    return true;
                }
            }
            catch (ArgumentException) { }
            catch (NotSupportedException) { }

            return false;
        }
    }
}
