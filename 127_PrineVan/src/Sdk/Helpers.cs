using System.Runtime.InteropServices;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PrineVan.Helpers
{
    /// <summary>
    /// A NUL-terminated UTF-8 copy of a managed string in unmanaged memory, freed on Dispose; Length is the byte count without the NUL.
    /// </summary>
    public sealed class Utf8String : IDisposable
    {
        private IntPtr _ptr;

        public Utf8String(string value)
        {
            var bytes = Encoding.UTF8.GetBytes(value);
            Length = (ulong)bytes.Length;
            _ptr = Marshal.AllocHGlobal(bytes.Length + 1);
            Marshal.Copy(bytes, 0, _ptr, bytes.Length);
            Marshal.WriteByte(_ptr, bytes.Length, 0);
        }

        public ulong Length { get; }

        public static implicit operator IntPtr(Utf8String value) => value._ptr;

        public void Dispose()
        {
            if (_ptr != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ptr);
                _ptr = IntPtr.Zero;
            }
        }
    }
}

namespace PrineVan
{

    public static class PtrExtensions
    {
        public static byte[]? GetBytes(this IntPtr ptr, ulong length)
        {
            if (ptr == IntPtr.Zero)
            {
                return null;
            }

            var bytes = new byte[length];
            Marshal.Copy(ptr, bytes, 0, (int)length);
            return bytes;
        }

        public static string? GetUtf8String(this IntPtr ptr, ulong length) =>
            ptr == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(ptr, (int)length);

        public static string? GetUtf8String(this IntPtr ptr) => ptr == IntPtr.Zero ? null : Marshal.PtrToStringUTF8(ptr);
    }

    /// <summary>
    /// JSON of the native calls: snake-free property names as the records declare them, enums as numbers.
    /// </summary>
    internal static class Json
    {
        private static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true };

        public static string Serialize<T>(T value) => JsonSerializer.Serialize(value, Options);

        public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, Options)!;
    }

    /// <summary>
    /// Native timestamps are nanoseconds since the Unix epoch.
    /// </summary>
    public sealed class DateTimeToNanosecondsConverter : JsonConverter<DateTime>
    {
        public static readonly DateTime UnixEpoch = DateTime.UnixEpoch;

        public static long ToNanoseconds(DateTime value) => (value.ToUniversalTime() - UnixEpoch).Ticks * 100;

        public static DateTime FromNanoseconds(long value) => UnixEpoch.AddTicks(value / 100);

        public override DateTime Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options) =>
            FromNanoseconds(reader.GetInt64());

        public override void Write(Utf8JsonWriter writer, DateTime value, JsonSerializerOptions options) =>
            writer.WriteNumberValue(ToNanoseconds(value));
    }

    /// <summary>
    /// Library log output; goes to the logger the host sets, if any.
    /// </summary>
    public static class Logger
    {
        public static Microsoft.Extensions.Logging.ILogger? Sink { get; set; }

        public static (string Key, object? Value)[] Fields(params (string Key, object? Value)[] fields) => fields;

        public static void LogError(string source, string message, params (string Key, object? Value)[] fields) =>
            Microsoft.Extensions.Logging.LoggerExtensions.LogError(Sink ?? Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance,
                "[{Source}] {Message} {Fields}", source, message, string.Join(", ", fields.Select(f => $"{f.Key}={f.Value}")));
    }
}
