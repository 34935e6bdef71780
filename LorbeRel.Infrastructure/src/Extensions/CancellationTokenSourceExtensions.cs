namespace LorbeRel.Infrastructure.Extensions;

public static class CancellationTokenSourceExtensions
{
    /// <summary>
    /// Cancels unless the source was already disposed; false then.
    /// </summary>
    public static bool TryCancel(this CancellationTokenSource cts)
    {
        try
        {
            cts.Cancel();
            return true;
        }
        catch (ObjectDisposedException)
        {
            return false;
        }
    }
}
