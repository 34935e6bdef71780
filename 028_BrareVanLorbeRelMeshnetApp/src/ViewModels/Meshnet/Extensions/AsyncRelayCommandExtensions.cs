/*
 * Lets an async command re-raise CanExecuteChanged whenever a property, possibly nested like x =>
 * x.A.B, changes on an observed object. Observe turns the lambda into an ordered list of property
 * names, and Subscribe then walks that chain, attaching a PropertyChanged handler at each level.
 * When an intermediate value is replaced, that level's handler unsubscribes the old subtree and
 * subscribes the new one. Handlers are kept per command in a ConditionalWeakTable, so the list
 * lives only as long as the command does.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.Input;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Extensions
{
    internal static class AsyncRelayCommandExtensions
    {
        /// <summary>
        /// Keyed weakly on the command; GetOrCreateValue creates an empty list the first time a
        /// command is observed.
        /// </summary>
        private static readonly ConditionalWeakTable<IAsyncRelayCommand, List<Subscription>> _subscriptionsTable = [];

        private record Subscription(INotifyPropertyChanged Object, PropertyChangedEventHandler Handler);

        /// <summary>
        /// Returns the same command, so several Observe calls can be chained.
        /// </summary>
        public static IAsyncRelayCommand Observe<ObservedType, PropertyType>(
            this IAsyncRelayCommand command,
            ObservedType observedObject,
            Expression<Func<ObservedType, PropertyType>> propertyExpression)
            where ObservedType : INotifyPropertyChanged
        {
            List<string> paths = GetPropertyPath(propertyExpression);
            Subscribe(command, observedObject, paths);
            return command;
        }

        /// <summary>
        /// For x =&gt; x.A.B the loop reads B first and then A, so the names are reversed at the
        /// end to give ["A", "B"].
        /// </summary>
        private static List<string> GetPropertyPath<ObservedType, PropertyType>(Expression<Func<ObservedType, PropertyType>> propertyExpression)
        {
            if (propertyExpression.Body is not MemberExpression memberExpression)
            {
                throw new ArgumentException($"Invalid expression '{propertyExpression}', expression should return a property.");
            }

            List<string> paths = [];
            // The loop ends when the owner is no longer a member access, which happens at the
            // lambda parameter.
            while (memberExpression != null)
            {
                if (memberExpression.Member.MemberType != MemberTypes.Property)
                {
                    throw new ArgumentException($"Member '{memberExpression.Member.Name}' is not a property.");
                }
                if (memberExpression.Expression is MethodCallExpression)
                {
                    throw new ArgumentException($"Invalid expression '{propertyExpression}', expression should not include method calls.");
                }
                // Every owner in the chain, including the root parameter type, must implement
                // INotifyPropertyChanged, or changes at that level could not be heard.
                if (!typeof(INotifyPropertyChanged).IsAssignableFrom(memberExpression.Expression.Type))
                {
                    throw new ArgumentException($"Property '{memberExpression.Member.Name}' in type '{memberExpression.Expression.Type}' is not observable.");
                }
                paths.Add(memberExpression.Member.Name);
                memberExpression = memberExpression.Expression as MemberExpression;
            }

            paths.Reverse();
            return paths;
        }

        private static void Subscribe(IAsyncRelayCommand command, INotifyPropertyChanged obj, List<string> paths)
        {
            List<Subscription> subscriptions = _subscriptionsTable.GetOrCreateValue(command);

            INotifyPropertyChanged currentObject = obj;
            int pathIndex = 0;
            foreach (string path in paths)
            {
                // The index just past the current name is captured by the handler to slice off the
                // rest of the chain.
                int remainingPathsStart = ++pathIndex;
                PropertyInfo propertyInfo = GetPropertyInfo(currentObject, path);
                // The handler captures nextValue and updates it, so it always holds the value it
                // last subscribed beneath.
                INotifyPropertyChanged nextValue = GetPropertyValue(currentObject, propertyInfo) as INotifyPropertyChanged;
                PropertyChangedEventHandler handler = (s, e) =>
                {
                    // Changes to other properties are ignored, and so is a null or empty name,
                    // which by convention means all properties changed.
                    if (e.PropertyName != path)
                    {
                        return;
                    }

                    var currentValue = GetPropertyValue(s, propertyInfo) as INotifyPropertyChanged;
                    // The old and new values are compared with object.Equals, so a different but
                    // equal object does not trigger a resubscribe.
                    if (!Equals(nextValue, currentValue))
                    {
                        if (nextValue != null)
                        {
                            // List that contains the rest of the paths with the current one removed
                            var remainigPathsParam = paths.Skip(remainingPathsStart).ToList();
                            Unsubscribe(command, nextValue, remainigPathsParam);
                        }
                        if (currentValue != null)
                        {
                            // List that contains the rest of the paths with the current one removed
                            var remainigPathsParam = paths.Skip(remainingPathsStart).ToList();
                            Subscribe(command, currentValue, remainigPathsParam);
                        }

                        nextValue = currentValue;
                    }

                    // Raised on every matching change, including leaf properties and values that
                    // did not change.
                    command.NotifyCanExecuteChanged();
                };

                currentObject.PropertyChanged += handler;
                var subscription = new Subscription(currentObject, handler);
                subscriptions.Add(subscription);

                // Walking stops at a null link; the handler one level up subscribes the rest once
                // that link becomes non-null.
                currentObject = nextValue;
                if (currentObject == null)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Removes every subscription of this command whose object equals obj, then follows the
        /// first remaining name to the next object and recurses with the rest of the chain.
        /// </summary>
        private static void Unsubscribe(IAsyncRelayCommand command, INotifyPropertyChanged obj, List<string> paths)
        {
            if (_subscriptionsTable.TryGetValue(command, out List<Subscription> subscriptions))
            {
                var subscriptionsToRemove = subscriptions.Where(s => Equals(s.Object, obj)).ToList();
                foreach (var subscription in subscriptionsToRemove)
                {
                    subscription.Object.PropertyChanged -= subscription.Handler;
                    subscriptions.Remove(subscription);
                }
            }

            // Take(1) gives at most one pass; deeper levels are handled by the recursion.
            foreach (var path in paths.Take(1))
            {
                var propertyInfo = GetPropertyInfo(obj, path);
                var nextObj = GetPropertyValue(obj, propertyInfo) as INotifyPropertyChanged;
                if (nextObj != null)
                {
                    var remainigPathsParam = paths.Skip(1).ToList();
                    Unsubscribe(command, nextObj, remainigPathsParam);
                }
            }
        }

        /// <summary>
        /// Returns null when obj has no public instance property of that name.
        /// </summary>
        private static PropertyInfo GetPropertyInfo(object obj, string propertyName)
        {
            return obj.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
        }

        private static object GetPropertyValue(object obj, PropertyInfo propertyInfo)
        {
            return propertyInfo.GetValue(obj);
        }
    }
}
