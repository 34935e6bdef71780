/*
 * Planned report file: its file name, its title and the sections written into it.
 */
namespace BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

internal record FilePlan(string FileName, string Title, SectionPlan[] Sections);
