namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record KillSwitchInLoginScreenVisibilityResult(bool ShowKillSwitchDisabledForLoginControl) : TimestampedAuthEvent
{
    /// <summary>
    /// Used by `with`; the base copy constructor copies inherited state along with the flag.
    /// </summary>
    protected KillSwitchInLoginScreenVisibilityResult(KillSwitchInLoginScreenVisibilityResult original) : base(original)
    {
        ShowKillSwitchDisabledForLoginControl = original.ShowKillSwitchDisabledForLoginControl;
    }
}
