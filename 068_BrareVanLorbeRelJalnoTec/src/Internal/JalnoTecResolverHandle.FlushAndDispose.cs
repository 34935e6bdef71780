namespace BrareVan.LorbeRel.JalnoTec.Internal;

using System;

internal sealed partial class JalnoTecResolverHandle
{
    /// <summary>
    /// Flushes the cache of the native resolver; before the first lookup there is nothing cached.
    /// </summary>
    public void FlushDnsCache()
    {
        lock (_resolverLock)
        {
            ObjectDisposedException.ThrowIf(_disposed, this);
            _resolver?.FlushDnsCache();
        }
    }

    /// <summary>
    /// Releases the native resolver, if one was created; later GetResolver calls throw.
    /// </summary>
    public void Dispose()
    {
        lock (_resolverLock)
        {
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            (_resolver as IDisposable)?.Dispose();
            _resolver = null;
        }
    }
}
