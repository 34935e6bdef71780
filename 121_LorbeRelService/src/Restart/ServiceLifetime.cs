namespace LorbeRel.Service.Restart;

/// <summary>
/// Under the service control manager the service refuses to stop, except after an update has allowed it.
/// </summary>
public static class ServiceLifetime
{
    public static bool IsStopAllowed { get; private set; }

    public static void AllowStopAfterUpdate() => IsStopAllowed = true;
}
