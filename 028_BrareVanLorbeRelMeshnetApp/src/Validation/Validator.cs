/*
 * Holds a fixed list of validation rules copied from the constructor arguments and hands it out
 * read-only through Rules().
 */
using System.Collections.Generic;
using System.Linq;

namespace BrareVan.LorbeRel.Meshnet.App.Validation;

internal class Validator
{
    private readonly List<ValidationRule> _validationRules;

    public Validator(params ValidationRule[] validationRules)
    {
        _validationRules = validationRules.ToList();
    }

    public IReadOnlyList<ValidationRule> Rules()
    {
        return _validationRules;
    }
}
