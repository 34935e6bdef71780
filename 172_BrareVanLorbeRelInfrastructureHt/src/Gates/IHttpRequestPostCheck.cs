/*
 * Parameterless check that produces a PostRequestErrorCheckResult without taking any input from
 * the request.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Gates;

public interface IHttpRequestPostCheck
{
    PostRequestErrorCheckResult Execute();
}
