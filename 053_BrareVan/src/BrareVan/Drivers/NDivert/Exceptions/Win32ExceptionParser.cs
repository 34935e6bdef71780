/*
 * Helpers for integer result codes: reverse lookup of a Win32ParserError field name, and
 * sign-based success tests.
 */
using System.Linq;
using System.Reflection;

namespace BrareVan.Drivers.NDivert.Exceptions;

public class Win32ExceptionParser
{
    public static string GetErrorName(int result)
    {
        // Scans the public fields by reflection. The cast requires each field's value to be an
        // int. A code with no matching field, such as -7, returns "-7".
        return typeof(Win32ParserError)
                .GetFields()
                .FirstOrDefault(f => (int)f.GetValue(null)! == result)?
                .Name
               ?? result.ToString();
    }

    /// <summary>
    /// HRESULT-style test: zero and positive values succeed, and only negative values fail.
    /// </summary>
    public static bool Succeeded(int result)
        => result >= 0;

    public static bool Failed(int result)
        => result < 0;
}
