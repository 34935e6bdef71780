/*
 * Holds a driver's module and display names, mapped to the JSON fields moduleName and displayName.
 */
using System.Text.Json.Serialization;

namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Contracts;

public record DriverInformation([property: JsonPropertyName("moduleName")] string ModuleName, [property: JsonPropertyName("displayName")] string DisplayName);
