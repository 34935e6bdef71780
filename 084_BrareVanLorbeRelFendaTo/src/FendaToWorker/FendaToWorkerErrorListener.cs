/*
 * Receives send failures from the worker library and logs them as error reports, gated by two
 * feature flags that are read again on every call. With ReportFendatoErrors off, failures are
 * dropped. With aggregation off, every failure is reported. With aggregation on, only the first
 * occurrence of each distinct cause, code and message is reported for the life of the instance.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Settings;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Service.Contracts.Models.Settings;

namespace BrareVan.LorbeRel.FendaTo.FendaToWorker;

internal sealed class FendaToWorkerErrorListener : moose.worker.SendErrorListener
{
    private readonly ILogger _logger;
    /// <summary>
    /// Never cleared, so it grows with each new distinct error; record value equality makes equal
    /// cause, code and message count as one entry.
    /// </summary>
    private readonly HashSet<FendaToWorkerErrorRecord> _errorRecords = [];
    private readonly IOptionsMonitor<SharedFeatureConfig> _sharedFeatureConfig;
    private readonly IOptionsMonitor<LorbeRelServiceFeatureConfig> _lorbeRelServiceFeatureConfig;

    public FendaToWorkerErrorListener(ILoggerFactory loggerFactory, IOptionsMonitor<SharedFeatureConfig> sharedFeatureConfig, IOptionsMonitor<LorbeRelServiceFeatureConfig> lorbeRelServiceFeatureConfig)
    {
        _sharedFeatureConfig = sharedFeatureConfig;
        _logger = loggerFactory.CreateLogger("FendaToWorkerLogger");
        _lorbeRelServiceFeatureConfig = lorbeRelServiceFeatureConfig;
    }

    public void SendFailed(moose.worker.SendErrorCause cause, int errorCode, string message)
    {
        if (!_sharedFeatureConfig.CurrentValue.ReportFendatoErrors)
        {
            return;
        }

        var error = new FendaToWorkerErrorRecord(cause, errorCode, message);
        if (!_lorbeRelServiceFeatureConfig.CurrentValue.FendatoWorkerErrorAggregationEnabled)
        {
            ReportError(error);
            return;
        }

        // Add returns false for a repeat, so the same cause, code 5 and message arriving twice is
        // reported only once.
        if (_errorRecords.Add(error))
        {
            ReportError(error);
        }
    }

    private void ReportError(FendaToWorkerErrorRecord error)
    {
        var formattedErrorMessage = $"Cause: {error.Cause.ToString()}, Code: {error.ErrorCode}, Message: {error.Message}";
        // The exception keeps the record, takes the raw library message as its Message and carries
        // the formatted text in Data.
        _logger.LogErrorReport(new FendaToWorkerException(error, formattedErrorMessage), formattedErrorMessage);
    }
}

internal sealed record FendaToWorkerErrorRecord(moose.worker.SendErrorCause Cause,
    int ErrorCode,
    string Message);
