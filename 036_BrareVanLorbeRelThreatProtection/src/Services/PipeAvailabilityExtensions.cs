using BrareVan.Communication.Pipes;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal static class PipeAvailabilityExtensions
{
    private static readonly TimeSpan PollInterval = TimeSpan.FromMilliseconds(250);

    /// <summary>Waits until a server listens on the name; false once the timeout passes without one.</summary>
    public static async Task<bool> IsAvailable(this PipePublicName name, TimeSpan timeout)
    {
        var deadline = DateTime.UtcNow + timeout;
        while (!name.IsAvailable())
        {
            if (DateTime.UtcNow >= deadline)
            {
                return false;
            }

            await Task.Delay(PollInterval).ConfigureAwait(false);
        }

        return true;
    }
}
