/*
 * Asynchronous hooks for reporting LorbeRel installation events: user cancellation, exceptions,
 * retry-flow download outcomes, failing or successful exit codes, and reinstalls. Only the
 * exception report returns a value, an ExitCode.
 */
using BrareVan.TelriRen.Shared.Models;
using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation.ErrorReporting;

internal interface ILorbeRelInstallationEventsReporter
{
    Task ReportUserCancelled();
    Task<ExitCode> ReportInstallationException(Exception exception, bool downloaded, string setupPath);
    Task ReportFailedRetryFlow();
    Task ReportFailedDownloadFromRetryFlow(Exception exception, string downloadUrl);
    Task ReportSuccessfulDownloadFromRetryFlow(string downloadUrl);
    Task ReportFailedExitCode(int exitCode, string setupPath);
    Task ReportSuccess(int exitCode, string setupPath);
    Task ReportReinstall();
}
