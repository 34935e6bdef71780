/*
 * Gives the UI access to the file-protection feature by sending contract commands over an injected
 * guarded pipe. Reads go through Query, which is given a default value and returns a success flag
 * with the data. Actions go through Command and return only a bool. Each call also passes a
 * readiness condition and a factory that turns a PipeError into a feature-specific exception, with
 * a short symptom text. The class holds no state besides the pipe.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.FileProtection
{
    internal sealed class FileProtectionApi : IFileProtectionApi
    {
        /// <summary>
        /// Three readiness conditions are used. History, quarantined-history, statistics and
        /// daily-summary reads need the feature initialized. Starting a full system scan needs file
        /// protection running. Every other call needs only the service up.
        /// </summary>
        private static readonly ReadinessCondition _serviceUpPolicy = ReadinessPolicy.ServiceUp;
        private static readonly ReadinessCondition _featureInitializedPolicy = ReadinessPolicy.FileProtectionInitialized;
        private static readonly ReadinessCondition _fileProtectionRunningPolicy = ReadinessPolicy.FileProtection;

        private readonly IGuardedPipe _pipe;

        public FileProtectionApi(IGuardedPipe pipe)
        {
            _pipe = pipe;
        }

        /// <summary>
        /// Only the state is returned and the success flag is discarded. A result of false
        /// therefore does not, on its own, show whether the query succeeded, since false is also
        /// the default passed in. ConfigureAwait(false) means the continuation does not return to
        /// the caller's context.
        /// </summary>
        public async Task<bool> IsStarted()
        {
            var (_, state) = await _pipe.Query(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.GetCurrentState(),
                default(bool),
                _serviceUpPolicy,
                err => FileProtectionException.FromPipeError(err, "Unable to check if started")
            ).ConfigureAwait(false);

            return state;
        }

        /// <summary>
        /// take and skip go into the contract command unchanged. An empty array, not null, is
        /// passed as the default result. Failures are wrapped as history exceptions.
        /// </summary>
        public Task<(bool success, global::ThreatProtection.Contracts.FileProtection.FileActivityDetails[] data)> GetHistory(int take, int skip)
            => _pipe.Query(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.GetHistory(take, skip),
                Array.Empty<global::ThreatProtection.Contracts.FileProtection.FileActivityDetails>(),
                _featureInitializedPolicy,
                err => FileProtectionHistoryException.FromPipeError(err, "Unable to get history")
            );

        /// <summary>
        /// Mirrors GetHistory but asks only for quarantined entries. It uses the same
        /// initialized-feature condition and history exception factory.
        /// </summary>
        public Task<(bool success, global::ThreatProtection.Contracts.FileProtection.FileActivityDetails[] data)> GetQuarantinedHistory(int take, int skip)
            => _pipe.Query(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.GetQuarantinedHistory(take, skip),
                Array.Empty<global::ThreatProtection.Contracts.FileProtection.FileActivityDetails>(),
                _featureInitializedPolicy,
                err => FileProtectionHistoryException.FromPipeError(err, "Unable to get quarantined history")
            );

        /// <summary>
        /// This and GetDailySummary are the only calls that forward a cancellation token to the
        /// pipe. scanLimitDays goes into the command unchanged.
        /// </summary>
        public Task<(bool success, global::ThreatProtection.Contracts.Ipc.Models.FileProtectionStatistics data)> GetStatistics(int scanLimitDays, CancellationToken ct = default)
            => _pipe.Query(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.GetFileProtectionStatistics(scanLimitDays),
                default(global::ThreatProtection.Contracts.Ipc.Models.FileProtectionStatistics),
                _featureInitializedPolicy,
                err => FileProtectionStatisticsException.FromPipeError(err, "Unable to get stats"),
                cancellationToken: ct
            );

        /// <summary>
        /// Both dates go into the command as given. Failures use the statistics exception factory,
        /// as GetStatistics does.
        /// </summary>
        public Task<(bool success, global::ThreatProtection.Contracts.FileProtection.FileProtectionDailySummary[] data)> GetDailySummary(DateTime dateFrom, DateTime dateTo, CancellationToken ct = default)
            => _pipe.Query(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.GetFileProtectionDailySummary(dateFrom, dateTo),
                Array.Empty<global::ThreatProtection.Contracts.FileProtection.FileProtectionDailySummary>(),
                _featureInitializedPolicy,
                err => FileProtectionStatisticsException.FromPipeError(err, "Unable to get daily summary"),
                cancellationToken: ct
            );

        /// <summary>
        /// Start is the only call marked isRetryable. The access token and the deep-scan flag
        /// travel inside the Start command.
        /// </summary>
        public Task<bool> Start(bool deepScanEnabled, string accessToken)
            => _pipe.Command(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.Start(deepScanEnabled, accessToken),
                _serviceUpPolicy,
                err => FileProtectionStartException.FromPipeError(err, "Unable to Start"),
                isRetryable: true
            );

        public Task<bool> Stop()
            => _pipe.Command(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.Stop(),
                _serviceUpPolicy,
                err => FileProtectionStopException.FromPipeError(err, "Unable to Stop")
            );

        /// <summary>
        /// Uses the deep-scan factory, so a server reason of "Not Initialized" becomes
        /// DeepScanNotInitializedException. For example, enable = false gives the symptom "Could
        /// not disable cloud based protection".
        /// </summary>
        public Task<bool> SetDeepScanStatus(bool enable)
            => _pipe.Command(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.SetDeepScanStatus(enable),
                _serviceUpPolicy,
                err => DeepScanException.FromPipeError(err, $"Could not {(enable ? "enable" : "disable")} cloud based protection")
            );

        public Task<bool> ClearHistory()
            => _pipe.Command(
                new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.ClearHistory(),
                _serviceUpPolicy,
                err => FileProtectionHistoryException.FromPipeError(err, "Unable to clear history")
            );

        /// <summary>
        /// The caller builds the command. This method only picks the readiness condition and the
        /// quarantine exception factory.
        /// </summary>
        public Task<bool> UnquarantineFile(global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.UnquarantineFile command)
            => _pipe.Command(
                command,
                _serviceUpPolicy,
                err => FileProtectionQuarantineException.FromPipeError(err, "Failed to restore file from quarantine")
            );

        public Task<bool> DeleteQuarantinedFile(global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.DeleteQuarantinedFile command)
            => _pipe.Command(
                command,
                _serviceUpPolicy,
                err => FileProtectionQuarantineException.FromPipeError(err, "Failed to delete quarantined file")
            );

        /// <summary>
        /// This is the only call that uses the running-feature condition. The scan target comes
        /// from DefaultScanTarget.
        /// </summary>
        public Task<bool> StartFullSystemScan() => _pipe.Command(
            new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.StartSystemScan(DefaultScanTarget()),
            _fileProtectionRunningPolicy,
            err => SystemScanStartException.FromPipeError(err, "Unable to start a full system scan"));

        internal static string DefaultScanTarget()
        {
            return null;
        }

        /// <summary>
        /// Unlike starting a scan, stopping one needs only the service up, and failures use the
        /// general file-protection factory.
        /// </summary>
        public Task<bool> StopFullSystemScan() => _pipe.Command(
            new global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.StopSystemScan(),
            _serviceUpPolicy,
            err => FileProtectionException.FromPipeError(err, "Unable to stop a full system scan"));

        /// <summary>
        /// The caller supplies the command. Failures are wrapped by the general factory.
        /// </summary>
        public Task<bool> DeleteFileFromHistory(global::ThreatProtection.Contracts.FileProtection.FileProtectionCommands.DeleteFileFromHistory command)
            => _pipe.Command(
                command,
                _serviceUpPolicy,
                err => FileProtectionException.FromPipeError(err, "Failed to delete file from history")
            );
    }
}
