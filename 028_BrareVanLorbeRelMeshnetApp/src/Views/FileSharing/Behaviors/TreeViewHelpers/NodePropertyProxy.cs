/*
 * Exposes two dependency properties, which may live on different objects, as one node with a
 * nullable check state and a child sequence, and raises PropertyChanged for both. The check-box
 * behavior uses it as the tree root: the check state lives on the behavior and the children are
 * the TreeView's ItemsSource. Subscribe hooks value-change callbacks on both targets so that
 * changes made directly on them reach listeners. Unsubscribe removes those same handlers and is
 * meant to be paired with each Subscribe.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace BrareVan.LorbeRel.Meshnet.App.Views.FileSharing.Behaviors.TreeViewHelpers;

internal class NodePropertyProxy : INotifyPropertyChanged
{
    private readonly DependencyObject _isCheckedTarget;
    private readonly DependencyPropertyDescriptor _isCheckedPropertyDescriptor;
    private readonly DependencyObject _childrenTarget;
    private readonly DependencyPropertyDescriptor _childrenPropertyDescriptor;
    private bool? _isChecked;
    private IEnumerable _children;

    public NodePropertyProxy(
        DependencyObject isCheckedTarget, DependencyProperty isCheckedProperty,
        DependencyObject childrenTarget, DependencyProperty childrenProperty)
    {
        _isCheckedTarget = isCheckedTarget;
        _childrenTarget = childrenTarget;

        var isCheckedTargetType = isCheckedTarget.GetType();
        // Each descriptor is resolved against the target's runtime type, so that it reads, writes
        // and watches that property on that specific object.
        _isCheckedPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(isCheckedProperty, isCheckedTargetType);

        var childrenTargetType = childrenTarget.GetType();
        _childrenPropertyDescriptor = DependencyPropertyDescriptor.FromProperty(childrenProperty, childrenTargetType);
    }

    public event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// The getter always reads the live target; _isChecked serves only the change guard in the
    /// setter.
    /// </summary>
    public bool? IsChecked
    {
        get => (bool?)_isCheckedPropertyDescriptor.GetValue(_isCheckedTarget);
        set
        {
            // The setter skips only when both the cache and the target already hold the value.
            // Because the cache is updated before the write, the callback fired by SetValue
            // re-enters with the same value and stops here. For example, setting true on a false
            // target stores true, writes it, and the re-entry returns early.
            if (Equals(_isChecked, value) && Equals(IsChecked, value)) return;
            _isChecked = value;
            RaisePropertyChanged();
            _isCheckedPropertyDescriptor.SetValue(_isCheckedTarget, value);
            RaisePropertyChanged();
        }
    }

    public IEnumerable<object>? Children
    {
        // The explicit cast throws InvalidCastException if the target holds a value that is not an
        // IEnumerable<object>.
        get => (IEnumerable<object>?)_childrenPropertyDescriptor.GetValue(_childrenTarget);
        set
        {
            if (!(Equals(value, _children) && Equals(Children, value)))
            {
                _children = value;
                _childrenPropertyDescriptor.SetValue(_childrenTarget, value);
                RaisePropertyChanged();
            }
            RaisePropertyChanged();
        }
    }

    public void Subscribe()
    {
        _isCheckedPropertyDescriptor.AddValueChanged(_isCheckedTarget, HandleIsCheckedChanged);
        _childrenPropertyDescriptor.AddValueChanged(_childrenTarget, HandleChildrenChanged);
    }

    public void Unsubscribe()
    {
        _isCheckedPropertyDescriptor.RemoveValueChanged(_isCheckedTarget, HandleIsCheckedChanged);
        _childrenPropertyDescriptor.RemoveValueChanged(_childrenTarget, HandleChildrenChanged);
    }

    private void HandleIsCheckedChanged(object? sender, EventArgs e)
    {
        // Target changes go through the setter so they hit the same guard and notifications.
        IsChecked = (bool?)_isCheckedPropertyDescriptor.GetValue(_isCheckedTarget);
    }

    private void HandleChildrenChanged(object? sender, EventArgs e)
    {
        _children = (IEnumerable<object>?)_childrenPropertyDescriptor.GetValue(_childrenTarget);
        // The name is passed explicitly because CallerMemberName would otherwise supply the
        // handler's name.
        RaisePropertyChanged(nameof(Children));
    }

    private void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
