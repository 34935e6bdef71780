/*
 * Reporter hooks that take a request command, one before execution and one after.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Audit;

internal interface IExecutionReporter
{
    void BeforeExecution(HttpRequestCommand request);
    void AfterExecution(HttpRequestCommand request);
}
