/*
 * Base for validation rules. It holds the name of the property being checked and extracts such
 * names from lambdas.
 */
using System;
using System.Linq.Expressions;
using BrareVan.LorbeRel.Common.Results;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Meshnet.App.Validation;

internal abstract class ValidationRule
{
    protected ValidationRule(string property)
    {
        Property = property;
    }

    public string Property { get; }

    public abstract Result Validate();

    protected static string GetPropertyName<T>(Expression<Func<T>> propertyLambda)
    {
        // Only a direct member access such as () => Name is accepted; any other lambda body
        // throws.
        if (propertyLambda.Body is not MemberExpression member)
        {
            throw new ArgumentException(Translations.PropertyExpressionIsInvalid);
        }

        return member.Member.Name;
    }
}
