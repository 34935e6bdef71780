/*
 * Holds one report section's title and body as rendered by ReportContentBuilder.
 */
namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

internal record ExecutedSection(string Title, string Body);
