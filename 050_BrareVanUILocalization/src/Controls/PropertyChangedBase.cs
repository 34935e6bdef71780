/*
 * Base for objects that report property changes to data binding; derived setters call SetField,
 * which notifies only when the value actually differs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace BrareVan.UI.Localization.Controls;

public class PropertyChangedBase : INotifyPropertyChanged
{
    public virtual event PropertyChangedEventHandler? PropertyChanged;

    public virtual bool IsNotifying { get; set; } = true;

    protected virtual void NotifyOfPropertyChange([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    /// <summary>
    /// Returns false and raises nothing when the default comparer finds the values equal; the
    /// caller's property name is filled in automatically.
    /// </summary>
    protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
    {
        if (EqualityComparer<T>.Default.Equals(field, value))
        {
            return false;
        }
        field = value;
        NotifyOfPropertyChange(propertyName);
        return true;
    }
}
