/*
 * Parameterless check that returns a PreRequestGateResult, alongside an enum with continue, delay
 * and stop values.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Gates;

public interface IHttpRequestPreCheck
{
    PreRequestGateResult Execute();
}

internal enum PreRequestContinuation
{
    Continue,
    Delay,
    Stop,
}
