/*
 * Provides the file-existence and raw JSON checks that run before any structure or value
 * validation.
 */
using System.Text.Json;
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Exceptions;
using FeatureConfig.Helpers;

namespace FeatureConfig.Validators;

public static class JsonValidator
{
    public static void FileExist(string path)
    {
        if (!File.Exists(path))
        {
            throw new FileNotFoundException($"File [{path}] does not exists");
        }
    }

    /// <summary>
    /// Checks if provided json is valid and it's structure, ignoring own implementations.
    /// </summary>
    /// <param name="json"></param>
    /// <returns></returns>
    /// <exception cref="FeatureConfigException"></exception>
    public static JsonDocument IsValid(U8String json)
    {
        // Empty input is rejected before parsing, with its own message.
        if (json.Length == 0)
        {
            throw new FeatureConfigException("Json string not provided");
        }

        try
        {
            var parsedDocument = JsonApi.ToParsedDocument(json);
            var valueKind = parsedDocument.RootElement.ValueKind;
            // Only an object or array root is accepted, so a bare scalar such as 42 parses but is
            // rejected.
            if (valueKind != JsonValueKind.Array && valueKind != JsonValueKind.Object)
            {
                throw new FeatureConfigException("Json string starts or ends with unsupported character", new JsonException("Json string starts or ends with unsupported character"));
            }

            return parsedDocument;
        }
        catch (JsonException e)
        {
            // Parser JsonExceptions are wrapped into FeatureConfigException. The
            // FeatureConfigException thrown for a scalar root is not a JsonException, so it passes
            // through unwrapped.
            throw new FeatureConfigException("Unable to parse provided json", e);
        }
    }

    public static void NoDuplication(JsonDocument node)
    {
        // Only property names directly on the root object are compared, case-sensitively.
        // Duplicates inside nested objects are not seen here.
        var set = new HashSet<string>();

        foreach (var p in node.RootElement.EnumerateObject())
        {
            if (!set.Add(p.Name))
            {
                throw new FeatureConfigException("Duplicated key found '" + p.Name + "'!");
            }
        }
    }
}
