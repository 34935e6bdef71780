/*
 * Minimal INotifyPropertyChanged base: derived view models store values through Set, which raises
 * PropertyChanged with the caller's property name only when the value really changes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Returns true only when the field was replaced, so callers can run follow-up work just on
        /// real changes; equality uses the type's default comparer.
        /// </summary>
        protected bool Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
            {
                return false;
            }

            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged(PropertyChangedEventArgs eventArgs)
        {
            // Copied to a local so the null check and the call see the same delegate.
            var onPropertyChanged = PropertyChanged;
            if (onPropertyChanged is null)
            {
                return;
            }

            onPropertyChanged(this, eventArgs);
        }
    }
}
