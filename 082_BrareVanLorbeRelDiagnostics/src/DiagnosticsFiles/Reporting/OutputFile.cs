/*
 * A finished report file: the name to write it under and its text content.
 */
namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

internal record OutputFile(string Name, string Content);
