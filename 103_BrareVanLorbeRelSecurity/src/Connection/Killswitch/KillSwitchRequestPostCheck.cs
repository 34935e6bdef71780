/*
 * Post-request check that always returns Ignore, so it never changes a request's outcome.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Gates;

namespace BrareVan.LorbeRel.Security.Connection.Killswitch;

internal class KillSwitchRequestPostCheck : IHttpRequestPostCheck
{
    public PostRequestErrorCheckResult Execute()
    {
        return PostRequestErrorCheckResult.Ignore;
    }
}
