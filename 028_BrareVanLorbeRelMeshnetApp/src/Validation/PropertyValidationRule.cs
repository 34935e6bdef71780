/*
 * Base for rules that check one property's current value. The selector lambda supplies both the
 * rule's property name and the value, and subclasses decide validity in ValidateProperty.
 */
using System;
using System.Linq.Expressions;
using BrareVan.LorbeRel.Common.Results;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Meshnet.App.Validation;

internal abstract class PropertyValidationRule<TProperty> : ValidationRule
{
    private readonly Expression<Func<TProperty>> _propertySelector;
    private readonly string _message;

    protected PropertyValidationRule(Expression<Func<TProperty>> propertySelector, string message) : base(GetPropertyName(propertySelector))
    {
        _propertySelector = propertySelector;
        _message = message;
    }

    protected abstract bool ValidateProperty(TProperty propertyValue);

    public override Result Validate()
    {
        // The selector is compiled on every Validate call, so each check reads the property's
        // value at that moment.
        var func = _propertySelector.Compile();

        if (!ValidateProperty(func()))
        {
            return Result.Fail(_message);
        }

        return Result.Ok();
    }
}
