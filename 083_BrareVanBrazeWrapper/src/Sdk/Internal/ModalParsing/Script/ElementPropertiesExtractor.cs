/*
 * Scans script text for each `var|let|const props = {...}` declaration and captures the
 * brace-balanced object literal. Each object is parsed as JSON into a map from element ID to
 * ElementProperties, and all blocks are merged into one dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;

namespace BrareVan.BrazeWrapper.Sdk.Internal.ModalParsing.Script;

// Extracts element properties from modal script blocks that declare a "props" object.
internal partial class ElementPropertiesExtractor
{
    private const string JsonGroupName = "json";
    private const string PropertiesVariablePrefix = @"(?:var|let|const)\s+props\s*=\s*";

    // Brace-balanced matcher:
    // - Counts '{' into group 'depth'
    // - Counts '}' out of group 'depth'
    // - Asserts group 'depth' is empty at the end, ensuring braces are matched
    private const string OpenBrace = @"(?<depth>\{)";
    private const string CloseBrace = @"(?<-depth>\})";
    private const string ObjectBody = @"(?:[^{}]|" + OpenBrace + @"|" + CloseBrace + @")*?";
    private const string AllBracesMatched = @"(?(depth)(?!))";
    /// <summary>
    /// Example: for `{"a":{"b":1}}` the lazy body stops at the first `}`. Depth is still 1 there,
    /// so the conditional fails and the body consumes that `}`. The outer `\}` then matches, and
    /// the whole nested object is captured.
    /// </summary>
    private const string JsonObject = @"\{" + ObjectBody + AllBracesMatched + @"\}";
    private const string NamedJsonObjectCapture = @"(?<" + JsonGroupName + @">" + JsonObject + @")";

    private readonly ILogger<ElementPropertiesExtractor> _logger;

    public ElementPropertiesExtractor(ILogger<ElementPropertiesExtractor> logger)
    {
        _logger = logger;
    }

    [GeneratedRegex(PropertiesVariablePrefix + NamedJsonObjectCapture)]
    private static partial Regex PropertiesDeclarationPattern();

    public IReadOnlyDictionary<string, ElementProperties> ExtractFromScript(string scriptContent)
    {
        // Keys are compared case-sensitively. A script with no props declaration yields an empty
        // dictionary.
        var propertiesById = new Dictionary<string, ElementProperties>(StringComparer.Ordinal);

        var propertiesBlocks = PropertiesDeclarationPattern().Matches(scriptContent);

        foreach (Match match in propertiesBlocks)
        {
            AddDeserializedEntries(match.Groups[JsonGroupName].Value, propertiesById);
        }

        return propertiesById;
    }

    private void AddDeserializedEntries(string jsonBlock, Dictionary<string, ElementProperties> propertiesById)
    {
        try
        {
            var properties = JsonSerializer.Deserialize<Dictionary<string, ElementProperties>>(jsonBlock)!;

            foreach (var (key, value) in properties)
            {
                // The indexer overwrites, so an ID repeated across blocks keeps the last block's
                // value.
                propertiesById[key] = value;
            }
        }
        catch (JsonException exception)
        {
            // A block that fails to parse adds nothing and is skipped, and later blocks are still
            // processed.
            _logger.LogWarning(exception, "Properties block could not be parsed as JSON");
        }
    }
}
