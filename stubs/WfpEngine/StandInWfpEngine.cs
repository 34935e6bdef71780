// Stands in for the Windows Filtering Platform base filtering engine (fwpuclnt.dll, Windows only) behind this folder's
// Native layer: it keeps the providers, sublayers and filters it is given, with transactions, and answers queries
// from them. Status codes are the engine's (FWP_E_*).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Windows.Win32.Foundation;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Native;

internal sealed record StandInWfpFilter(
    Guid FilterKey,
    string Name,
    Guid LayerKey,
    Guid SubLayerKey,
    FWPM_FILTER_FLAGS Flags,
    FWP_ACTION_TYPE Action,
    byte? Weight,
    IReadOnlyList<WfpFilterCondition> Conditions);

internal static class StandInWfpEngine
{
    private const uint FWP_E_NO_TXN_IN_PROGRESS = 0x8032000D;
    private const uint FWP_E_TXN_IN_PROGRESS = 0x8032000E;
    private const uint FWP_E_INVALID_HANDLE = 0x8032001F;
    private const uint ERROR_FILE_NOT_FOUND = 2;

    private sealed class State
    {
        public readonly HashSet<Guid> Providers = [];
        public readonly HashSet<Guid> SubLayers = [];
        public readonly Dictionary<Guid, StandInWfpFilter> Filters = [];

        public State Copy()
        {
            var copy = new State();
            copy.Providers.UnionWith(Providers);
            copy.SubLayers.UnionWith(SubLayers);
            foreach (var filter in Filters)
            {
                copy.Filters.Add(filter.Key, filter.Value);
            }

            return copy;
        }
    }

    private static readonly object Sync = new();
    private static readonly Dictionary<nint, State?> Sessions = [];
    private static State _committed = new();
    private static nint _lastHandle;

    /// <summary>The filters in force (committed), for whoever inspects the engine.</summary>
    internal static IReadOnlyCollection<StandInWfpFilter> Filters
    {
        get { lock (Sync) { return _committed.Filters.Values.ToArray(); } }
    }

    internal static IReadOnlyCollection<Guid> SubLayers
    {
        get { lock (Sync) { return _committed.SubLayers.ToArray(); } }
    }

    internal static nint Open()
    {
        lock (Sync)
        {
            Sessions.Add(++_lastHandle, null);
            return _lastHandle;
        }
    }

    /// <summary>Closing a session aborts its open transaction.</summary>
    internal static bool Close(nint handle)
    {
        lock (Sync)
        {
            return Sessions.Remove(handle);
        }
    }

    internal static uint Begin(SafeHandle engine) => Run(engine, handle =>
    {
        if (Sessions[handle] is not null)
        {
            return FWP_E_TXN_IN_PROGRESS;
        }

        Sessions[handle] = _committed.Copy();
        return 0;
    });

    internal static uint Commit(SafeHandle engine) => Run(engine, handle =>
    {
        if (Sessions[handle] is not { } pending)
        {
            return FWP_E_NO_TXN_IN_PROGRESS;
        }

        _committed = pending;
        Sessions[handle] = null;
        return 0;
    });

    internal static uint Abort(SafeHandle engine) => Run(engine, handle =>
    {
        if (Sessions[handle] is null)
        {
            return FWP_E_NO_TXN_IN_PROGRESS;
        }

        Sessions[handle] = null;
        return 0;
    });

    internal static uint AddProvider(SafeHandle engine, Guid providerKey) =>
        Change(engine, state => state.Providers.Add(providerKey) ? 0 : HRESULT.FWP_E_ALREADY_EXISTS);

    internal static uint DeleteProvider(SafeHandle engine, Guid providerKey) =>
        Change(engine, state => state.Providers.Remove(providerKey) ? 0 : HRESULT.FWP_E_PROVIDER_NOT_FOUND);

    internal static uint AddSubLayer(SafeHandle engine, Guid subLayerKey) =>
        Change(engine, state => state.SubLayers.Add(subLayerKey) ? 0 : HRESULT.FWP_E_ALREADY_EXISTS);

    internal static uint DeleteSubLayer(SafeHandle engine, Guid subLayerKey) =>
        Change(engine, state => state.SubLayers.Remove(subLayerKey) ? 0 : HRESULT.FWP_E_SUBLAYER_NOT_FOUND);

    internal static Guid[] GetSubLayers(SafeHandle engine) => Query(engine, state => state.SubLayers.ToArray());

    /// <summary>A filter needs its sublayer registered first, and its key must be new.</summary>
    internal static uint AddFilter(SafeHandle engine, StandInWfpFilter filter) => Change(engine, state =>
        !state.SubLayers.Contains(filter.SubLayerKey) ? HRESULT.FWP_E_SUBLAYER_NOT_FOUND
        : state.Filters.TryAdd(filter.FilterKey, filter) ? 0
        : HRESULT.FWP_E_ALREADY_EXISTS);

    internal static uint DeleteFilter(SafeHandle engine, Guid filterKey) =>
        Change(engine, state => state.Filters.Remove(filterKey) ? 0 : HRESULT.FWP_E_FILTER_NOT_FOUND);

    internal static bool FilterExists(SafeHandle engine, Guid filterKey) => Query(engine, state => state.Filters.ContainsKey(filterKey));

    internal static WfpFilterEntry[] GetFilters(SafeHandle engine) => Query(engine, state => state.Filters.Values
        .Select(filter => new WfpFilterEntry(
            filter.FilterKey,
            filter.Flags.HasFlag(FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_BOOTTIME),
            filter.Flags.HasFlag(FWPM_FILTER_FLAGS.FWPM_FILTER_FLAG_PERSISTENT)))
        .ToArray());

    /// <summary>The app id of an existing file: its full path, lower case, as UTF-16 with a terminating zero.</summary>
    internal static uint GetAppId(string executablePath, out byte[] appId)
    {
        appId = [];
        if (!File.Exists(executablePath))
        {
            return ERROR_FILE_NOT_FOUND;
        }

        appId = Encoding.Unicode.GetBytes(Path.GetFullPath(executablePath).ToLowerInvariant() + "\0");
        return 0;
    }

    private static uint Run(SafeHandle engine, Func<nint, uint> action)
    {
        lock (Sync)
        {
            var handle = engine.DangerousGetHandle();
            return Sessions.ContainsKey(handle) ? action(handle) : FWP_E_INVALID_HANDLE;
        }
    }

    private static uint Change(SafeHandle engine, Func<State, uint> change) =>
        Run(engine, handle => change(Sessions[handle] ?? _committed));

    private static T Query<T>(SafeHandle engine, Func<State, T> query)
    {
        lock (Sync)
        {
            var handle = engine.DangerousGetHandle();
            if (!Sessions.TryGetValue(handle, out var pending))
            {
                throw new WfpNativeException(nameof(Query), FWP_E_INVALID_HANDLE);
            }

            return query(pending ?? _committed);
        }
    }
}
