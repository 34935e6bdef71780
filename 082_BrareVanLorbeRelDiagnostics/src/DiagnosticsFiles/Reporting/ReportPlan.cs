/*
 * Report layout: one main file plus any number of companion files.
 */
namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

internal record ReportPlan(FilePlan MainFile, FilePlan[] CompanionFiles);
