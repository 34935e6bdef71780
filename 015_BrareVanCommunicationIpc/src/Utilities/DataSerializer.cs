using System.Text;

namespace BrareVan.Communication.Ipc.Utilities;

internal static class DataSerializer
{
    public static string BytesToUtf8String(byte[] bytes) => Encoding.UTF8.GetString(bytes);

    public static byte[] Utf8StringToBytes(string text) => Encoding.UTF8.GetBytes(text);
}
