/*
 * Event with a kill-switch disable outcome; WasDisabled is nullable, giving a third state beside
 * true and false.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record KillSwitchDisableResult(bool? WasDisabled, bool IsKillSwitchLite) : TimestampedAuthEvent
{
    protected KillSwitchDisableResult(KillSwitchDisableResult original) : base(original)
    {
        WasDisabled = original.WasDisabled;
        IsKillSwitchLite = original.IsKillSwitchLite;
    }
}
