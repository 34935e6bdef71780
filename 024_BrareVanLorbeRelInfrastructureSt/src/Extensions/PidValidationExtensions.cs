/*
 * A process id counts as valid only when it is positive.
 */
namespace BrareVan.LorbeRel.Infrastructure.States.Extensions;

public static class PidValidationExtensions
{
    public static bool IsValidPid(this int pid) => pid > 0;
}
