/*
 * One titled report section whose body comes from the given diagnostics source.
 */
namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

internal record SectionPlan(string Title, IDiagnostics Diagnostics);
