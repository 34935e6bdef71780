using System.Globalization;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.Json;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Enums;
using FeatureConfig.Core.Helpers;
using FeatureConfig.Core.Model;
using FeatureConfig.Core.Model.Dto;

namespace FeatureConfig.Helpers;

public static class JsonApi
{
    internal static readonly JsonSerializerOptions Options = new() { PropertyNameCaseInsensitive = true };

    public static JsonDocument ToParsedDocument(this U8String json) => JsonDocument.Parse(json.Data);

    public static FeatureConfigDto DeserializeFeatureConfig(this U8String json) => Deserialize<FeatureConfigDto>(json.Data);

    public static T Deserialize<T>(byte[] utf8Json) => JsonSerializer.Deserialize<T>(utf8Json, Options)!;

    public static T Deserialize<T>(string json) => JsonSerializer.Deserialize<T>(json, Options)!;
}

public static class CollectionExtensions
{
    public static TOut[] SelectAs<TIn, TOut>(this TIn[] items, Func<TIn, TOut> selector) => Array.ConvertAll(items, x => selector(x));
}

public static class TypeConverter
{
    /// <summary>
    /// Complex values (JsonElement) are deserialized; simple ones converted (long to int, ...).
    /// </summary>
    public static T ConvertTo<T>(object value)
    {
        if (value is T typed)
        {
            return typed;
        }

        if (value is JsonElement element)
        {
            return element.Deserialize<T>(JsonApi.Options)!;
        }

        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}

public static class HashHelper
{
    /// <summary>
    /// Lower-case hex SHA-1 of the bytes, the form served in "name.sha1".
    /// </summary>
    public static U8String GetSha1(U8String json) => Convert.ToHexStringLower(SHA1.HashData(json.Data));
}

public static class AppEnvironmentHelper
{
    public static AppEnvironment CreateBridaLiaEnvironment(IBridaLiaMetadata metadata) => new()
    {
        PlatformVersion = CurrentPlatform(),
        Architecture = RuntimeInformation.OSArchitecture switch
        {
            Architecture.X86 => ArchitectureType.X86,
            Architecture.X64 => ArchitectureType.X64,
            Architecture.Arm64 => ArchitectureType.Arm64,
            _ => ArchitectureType.Unknown,
        },
        Channel = metadata.ChannelName().GetEnumValueByDescription<ChannelType>(),
        AppVersion = metadata.AppVersion(),
    };

    private static PlatformVersion CurrentPlatform()
    {
        if (!OperatingSystem.IsWindows())
        {
            return PlatformVersion.Unknown;
        }

        var version = Environment.OSVersion.Version;
        return version switch
        {
            { Major: 10, Build: >= Consts.Windows11ReleaseBuildVersion } => PlatformVersion.Windows11,
            { Major: 10 } => PlatformVersion.Windows10,
            { Major: 6, Minor: 3 } => PlatformVersion.Windows81,
            { Major: 6, Minor: 1 } => PlatformVersion.Windows7,
            _ => PlatformVersion.Unknown,
        };
    }
}
