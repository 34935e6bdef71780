/*
 * Internal contract that builds a ReportPlan from the reporting namespace.
 */
using BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles.Reporting;

namespace BrareVan.LorbeRel.Diagnostics.Internal.Abstract;

internal interface IDiagnosticsProvider
{
    ReportPlan CreateReportPlan();
}
