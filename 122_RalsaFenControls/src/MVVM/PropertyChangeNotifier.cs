/*
 * Watches one property of another dependency object and raises a plain .NET event when it changes.
 * Every constructor ends in the PropertyPath overload. That overload binds the source's property
 * one-way onto this object's own Value property. WPF's binding engine then writes each new source
 * value into Value, and the Value change callback fires ValueChanged with the watched object as
 * sender. Dispose clears that binding, after which Value no longer follows the source.
 */
namespace RalsaFen.Controls.MVVM;

using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;

public sealed class PropertyChangeNotifier : DependencyObject, IDisposable
{
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        "Value",
        typeof(object),
        typeof(PropertyChangeNotifier),
        new FrameworkPropertyMetadata(null, OnValueChanged));

    private readonly WeakReference propertySource;

    public PropertyChangeNotifier(DependencyObject propertySource, string path)
        : this(propertySource, new PropertyPath(path, Array.Empty<object>()))
    {
    }

    public PropertyChangeNotifier(DependencyObject propertySource, DependencyProperty property)
        : this(propertySource, new PropertyPath(property))
    {
    }

    public PropertyChangeNotifier(DependencyObject propertySource, PropertyPath property)
    {
        if (propertySource == null)
        {
            throw new ArgumentNullException(nameof(propertySource));
        }

        if (property == null)
        {
            throw new ArgumentNullException(nameof(property));
        }

        // Kept only as a WeakReference for PropertySource; the binding below holds its own Source
        // reference.
        this.propertySource = new WeakReference(propertySource);

        var binding = new Binding
        {
            Path = property,
            Mode = BindingMode.OneWay,
            Source = propertySource,
        };

        // From here on, each change at the source path writes Value, which runs OnValueChanged.
        BindingOperations.SetBinding(this, ValueProperty, binding);
    }

    public event EventHandler ValueChanged;

    /// <summary>
    /// When false, Value still follows the source, but OnValueChanged skips the event.
    /// </summary>
    public bool RaiseValueChanged { get; set; } = true;

    public DependencyObject PropertySource
    {
        get
        {
            try
            {
                // Yields null once the target has been collected or reading it throws.
                return this.propertySource.IsAlive ? this.propertySource.Target as DependencyObject : null;
            }
            catch
            {
                return null;
            }
        }
    }

    [Description("Gets or sets the value of the watched property.")]
    [Category("Behavior")]
    [Bindable(true)]
    public object Value
    {
        get => this.GetValue(ValueProperty);
        set => this.SetValue(ValueProperty, value);
    }

    private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var notifier = (PropertyChangeNotifier)d;
        if (notifier.RaiseValueChanged)
        {
            // The sender is the watched object, or null if the weak reference no longer holds it;
            // old and new values are not passed on.
            notifier.ValueChanged?.Invoke(notifier.PropertySource, EventArgs.Empty);
        }
    }

    public void Dispose() => BindingOperations.ClearBinding(this, ValueProperty);
}
