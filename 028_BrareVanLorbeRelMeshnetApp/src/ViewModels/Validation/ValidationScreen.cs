/*
 * Gives Caliburn.Micro screens INotifyDataErrorInfo support driven by a Validator. Validate clears
 * the stored errors, runs each rule and records the failures, raising ErrorsChanged for a property
 * on every add and removal so bound views refresh. Derived screens can turn the returned messages
 * into one string with GetFirstError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Caliburn.Micro;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Meshnet.App.Validation;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Validation
{
    internal class ValidationScreen : Screen, INotifyDataErrorInfo
    {
        private class ValidationError
        {
            public ValidationError(string property, string error)
            {
                Property = property;
                Error = error;
            }

            public string Property { get; }
            public string Error { get; }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        /// <summary>
        /// Shared store behind HasErrors, GetErrors and Validate; it holds at most one entry per
        /// property because AddError rejects repeats.
        /// </summary>
        private readonly List<ValidationError> _validationErrors = new();

        public bool HasErrors
            => _validationErrors.Count > 0;

        public IEnumerable GetErrors(string propertyName)
            => GetErrorsStrings(propertyName);

        /// <summary>
        /// A null or empty name returns nothing rather than object-level errors, since errors are
        /// only stored per property.
        /// </summary>
        public IEnumerable<string> GetErrorsStrings(string propertyName)
            => string.IsNullOrEmpty(propertyName)
            ? []
            : _validationErrors.Where(e => e.Property == propertyName).Select(e => e.Error);

        protected IList<string> Validate(Validator validator)
        {
            // Clearing first makes each run start fresh, so errors from rules that now pass are
            // removed and their properties notified.
            ClearErrors();
            foreach (var rule in validator.Rules())
            {
                Result validationResult = rule.Validate();
                if (!validationResult.Success)
                {
                    AddError(new ValidationError(rule.Property, validationResult.Error!));
                }
            }

            // Returns a copy in rule order, one message per failing property, so callers can't
            // alter the stored errors.
            var errors = new List<string>();
            errors.AddRange(_validationErrors.Select(e => e.Error));
            return errors;
        }

        protected void ClearErrors()
        {
            // ToList takes a snapshot because RemoveError changes the list during the loop.
            foreach (var error in _validationErrors.ToList())
            {
                RemoveError(error);
            }
        }

        /// <summary>
        /// No errors gives an empty string, one gives that message, and two or more give the
        /// fallback.
        /// </summary>
        protected static string GetFirstError(IList<string> errors, string multipleErrorsFallback)
            => errors.Count switch
            {
                > 1 => multipleErrorsFallback,
                1 => errors[0],
                _ => string.Empty,
            };

        private void AddError(ValidationError validationError)
        {
            // A later failing rule for the same property is dropped without an event, so the
            // earliest rule's message wins.
            if (_validationErrors.SingleOrDefault(e => e.Property == validationError.Property) is not null)
            {
                return;
            }

            _validationErrors.Add(validationError);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(validationError.Property));
        }

        private void RemoveError(ValidationError validationError)
        {
            _validationErrors.Remove(validationError);
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(validationError.Property));
        }
    }
}
