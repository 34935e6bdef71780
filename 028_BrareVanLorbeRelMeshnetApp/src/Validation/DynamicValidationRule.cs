/*
 * A validation rule whose outcome comes from a predicate the caller supplies. The predicate runs
 * again on each Validate call; false gives a failed Result with the stored message, and true gives
 * Ok.
 */
using System;
using BrareVan.LorbeRel.Common.Results;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Meshnet.App.Validation;

internal class DynamicValidationRule : ValidationRule
{
    private readonly Func<bool> _predicate;
    private readonly string _message;

    public DynamicValidationRule(string property, Func<bool> predicate, string message) : base(property)
    {
        _predicate = predicate;
        _message = message;
    }

    public override Result Validate()
    {
        if (!_predicate.Invoke())
        {
            return Result.Fail(_message);
        }

        return Result.Ok();
    }
}
