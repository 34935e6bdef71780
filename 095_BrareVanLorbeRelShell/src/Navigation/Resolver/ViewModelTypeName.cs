/*
 * Normalizes a view name or short name to the matching ViewModel class name, and compares
 * instances by that text.
 */
using System;

namespace BrareVan.LorbeRel.Shell.Navigation.Resolver;

internal class ViewModelTypeName
{
    private const string ViewSuffix = "View";
    private const string ViewModelSuffix = "ViewModel";
    private const string ModelSuffix = "Model";

    private readonly string _value;

    public ViewModelTypeName(string value)
    {
        _value = GetNormalizedTypeName(value);
    }

    public ViewModelTypeName(Type type)
    {
        var typeName = type.Name;

        // Types are not normalized: a type name without the ViewModel suffix is rejected.
        if (!typeName.EndsWith(ViewModelSuffix))
        {
            throw new ArgumentException("Invalid type", typeName);
        }

        _value = typeName;
    }

    /// <summary>
    /// Hash and equality both use the normalized text, so names that normalize alike, such as
    /// "Login" and "LoginView", are equal.
    /// </summary>
    public override int GetHashCode() => _value.GetHashCode();

    public override string ToString() => _value;

    public override bool Equals(object? obj) => obj is ViewModelTypeName typeNameObj && _value == typeNameObj._value;

    /// <summary>
    /// Examples: "Login" gains "ViewModel", "LoginView" gains "Model", and "LoginViewModel" is kept
    /// as it is.
    /// </summary>
    private static string GetNormalizedTypeName(string name)
    {
        if (name.EndsWith(ViewModelSuffix))
        {
            return name;
        }
        if (name.EndsWith(ViewSuffix))
        {
            return name + ModelSuffix;
        }

        return name + ViewModelSuffix;
    }
}
