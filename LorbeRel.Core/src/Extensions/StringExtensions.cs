using System.Net.Http;
using System.Runtime.InteropServices;
using System.Security;
using LorbeRel.Core.Errors;

namespace LorbeRel.Core.Extensions;

public static class StringExtensions
{
    /// <summary>
    /// Keeps only the letters of the text (spaces, digits and punctuation dropped); null stays null.
    /// </summary>
    public static string? LeaveOnlyLetters(this string? text) =>
        text is null ? null : string.Concat(text.Where(char.IsLetter));

    public static SecureString ToSecureString(this string? text)
    {
        var secure = new SecureString();
        foreach (var c in text ?? string.Empty)
        {
            secure.AppendChar(c);
        }

        secure.MakeReadOnly();
        return secure;
    }

    public static string ToUnsecureString(this SecureString? secure)
    {
        if (secure is null || secure.Length == 0)
        {
            return string.Empty;
        }

        var pointer = Marshal.SecureStringToGlobalAllocUnicode(secure);
        try
        {
            return Marshal.PtrToStringUni(pointer, secure.Length);
        }
        finally
        {
            Marshal.ZeroFreeGlobalAllocUnicode(pointer);
        }
    }
}

public static class ExceptionExtensions
{
    /// <summary>
    /// True for failures of an API call: transport errors, timeouts, unreadable answers and the API's own errors.
    /// </summary>
    public static bool IsLorbeRelApiException(this Exception exception) =>
        exception is HttpRequestException or TimeoutException or TaskCanceledException
            or System.Text.Json.JsonException or LorbeRelApiException;
}
