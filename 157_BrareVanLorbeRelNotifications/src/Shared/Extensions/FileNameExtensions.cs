namespace LorbeRel.Application.Extensions;

/// <summary>
/// File-name parts for display; a name that is not a valid path gives an empty part instead of an error.
/// </summary>
public static class FileNameExtensions
{
    public static string ToStringOrEmpty(this object? value) => value?.ToString() ?? string.Empty;

    public static string ToExtensionSafe(this string fileName) => Safe(() => System.IO.Path.GetExtension(fileName));

    public static string ToFileNameWithoutExtensionSafe(this string fileName) => Safe(() => System.IO.Path.GetFileNameWithoutExtension(fileName));

    private static string Safe(Func<string> part)
    {
        try
        {
            return part();
        }
        catch (ArgumentException)
        {
            return string.Empty;
        }
    }
}
