using System.Runtime.InteropServices;
using System.Text;

namespace BrareVan.Liberation.Configuration;

public static class PathManager
{
    /// <summary>
    /// The 8.3 short form of an existing path on Windows; elsewhere, or when it can't be had, the path itself.
    /// </summary>
    public static string GetShortPath(string path)
    {
        if (!OperatingSystem.IsWindows())
            return path;

        var buffer = new StringBuilder(260);
        var length = GetShortPathName(path, buffer, buffer.Capacity);
        if (length > buffer.Capacity)
        {
            buffer.Capacity = (int)length;
            length = GetShortPathName(path, buffer, buffer.Capacity);
        }

        return length == 0 ? path : buffer.ToString();
    }

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    private static extern uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, int cchBuffer);
}
