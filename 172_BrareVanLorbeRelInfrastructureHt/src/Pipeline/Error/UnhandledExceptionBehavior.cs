/*
 * Runs the rest of the chain and turns any exception escaping it into an UnknownError that carries
 * the exception, so nothing thrown by later handlers propagates past this step.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Error;

internal class UnhandledExceptionBehavior : BaseHttpHandler
{
    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        try
        {
            await Next(request, ct);
        }
        catch (System.Exception e)
        {
            request.SetError(ErrorType.UnknownError, e);
        }
    }
}
