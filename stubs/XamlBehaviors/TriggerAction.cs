// Stands in for Microsoft.Xaml.Behaviors.TriggerAction / TriggerAction<T> (package Microsoft.Xaml.Behaviors.Wpf, not served).
using System.Windows;

namespace Microsoft.Xaml.Behaviors;

public abstract class TriggerAction : DependencyObject
{
    protected DependencyObject? AssociatedObject { get; private set; }

    public void Attach(DependencyObject associatedObject) => AssociatedObject = associatedObject;

    public void Detach() => AssociatedObject = null;

    /// <summary>What the trigger calls when it fires.</summary>
    public void CallInvoke(object parameter) => Invoke(parameter);

    protected abstract void Invoke(object parameter);
}

public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
{
    protected new T? AssociatedObject => (T?)base.AssociatedObject;
}
