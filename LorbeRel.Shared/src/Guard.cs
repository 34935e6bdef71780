namespace LorbeRel.Shared;

/// <summary>
/// Argument checks; the name, when given, is reported as the parameter name.
/// </summary>
public static class Guard
{
    public static void NotNull(object? value, string? name = null)
    {
        if (value is null)
            throw new ArgumentNullException(name);
    }

    public static void NotEmpty(string? value, string? name = null)
    {
        NotNull(value, name);
        if (value!.Length == 0)
            throw new ArgumentException("Value must not be empty.", name);
    }
}
