using System;

namespace BrareVan.Liberation.Shared;

public static class Guard
{
    public static void NotEmpty(string? value, string name)
    {
        if (string.IsNullOrEmpty(value))
        {
            throw new ArgumentException("Value must not be null or empty.", name);
        }
    }
}
