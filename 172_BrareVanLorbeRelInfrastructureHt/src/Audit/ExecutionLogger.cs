/*
 * Logs the start and finish of each HTTP request with its method and URI. The finish entry adds
 * the outcome and duration, and an extra error line is written when the state carries an error
 * object.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Audit;

internal class ExecutionLogger : IExecutionReporter
{
    private readonly ILogger<ExecutionLogger> _logger;

    public ExecutionLogger(ILogger<ExecutionLogger> logger) => _logger = logger;

    public void BeforeExecution(HttpRequestCommand request) =>
        _logger.LogInformation("Starting request {Method} {Uri}", request.Method.Method, request.ResourceUri);

    public void AfterExecution(HttpRequestCommand request)
    {
        // The outcome slot shows the status code if one exists, otherwise the error type. The int
        // cast truncates the duration to whole milliseconds.
        _logger.LogInformation("Finished request {Method} {Uri}, response: {Response}. Took: {Time:0}ms",
            request.Method.Method, request.ResourceUri,
            request.State.StatusCode.HasValue ? request.State.StatusCode.Value.ToString() : request.State.ErrorType,
            (int)request.State.Properties.TotalProcessingDuration.TotalMilliseconds);

        if (request.State.Error != null)
        {
            _logger.LogError("Error response: {Code}, {Message}", request.State.Error.Code, request.State.Error.Message);
        }
    }
}
