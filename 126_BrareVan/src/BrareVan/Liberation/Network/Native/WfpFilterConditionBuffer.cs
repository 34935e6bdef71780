/*
 * Turns managed filter conditions into one native FWPM_FILTER_CONDITION0 array that WFP calls can
 * read, and owns every unmanaged block it allocates, freeing them all on Dispose. The pointer in
 * Conditions is valid only until then, so the native call must finish before disposal. An empty
 * input leaves Conditions null and Count zero.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Windows.Win32.NetworkManagement.WindowsFilteringPlatform;

namespace BrareVan.Liberation.Network.Native;

internal sealed unsafe partial class WfpFilterConditionBuffer : IDisposable
{
    /// <summary>
    /// Every block from AllocateT and Allocate is recorded here so that Dispose can free it.
    /// </summary>
    private readonly List<nint> _allocations = [];
    private bool _disposed;

    internal WfpFilterConditionBuffer(IReadOnlyList<WfpFilterCondition> conditions)
    {
        Count = (uint)conditions.Count;

        if (conditions.Count == 0)
        {
            return;
        }

        try
        {
            Conditions = AllocateT<FWPM_FILTER_CONDITION0>(conditions.Count);

            for (var i = 0; i < conditions.Count; i++)
            {
                Conditions[i] = CreateCondition(conditions[i]);
            }
        }
        catch
        {
            // Frees whatever was allocated before the failure, then rethrows.
            Dispose();
            throw;
        }
    }

    internal FWPM_FILTER_CONDITION0* Conditions
    {
        get;
    }

    internal uint Count
    {
        get;
    }

    public void Dispose()
    {
        if (_disposed)
        {
            return;
        }

        // Set first so that a second Dispose returns without freeing the same blocks again.
        _disposed = true;

        foreach (var allocation in _allocations)
        {
            Marshal.FreeHGlobal(allocation);
        }
    }

    private FWPM_FILTER_CONDITION0 CreateCondition(WfpFilterCondition condition)
    {
        // Equal and FlagsAllSet map directly; every other match type becomes FWP_MATCH_NOT_EQUAL.
        return new FWPM_FILTER_CONDITION0
        {
            fieldKey = condition.FieldKey,
            matchType = condition.MatchType switch
            {
                WfpConditionMatchType.Equal => FWP_MATCH_TYPE.FWP_MATCH_EQUAL,
                WfpConditionMatchType.FlagsAllSet => FWP_MATCH_TYPE.FWP_MATCH_FLAGS_ALL_SET,
                _ => FWP_MATCH_TYPE.FWP_MATCH_NOT_EQUAL,
            },
            conditionValue = CreateValue(condition),
        };
    }

    private T* AllocateT<T>(int count = 1)
        where T : unmanaged
    {
        // E.g. three conditions allocate three times the struct size; the block is zeroed so unset
        // fields read as zero.
        var size = sizeof(T) * count;
        var allocation = Marshal.AllocHGlobal(size);
        _allocations.Add(allocation);
        new Span<byte>((void*)allocation, size).Clear();
        return (T*)allocation;
    }

    private void* Allocate(int size)
    {
        // A zero size is raised to one byte so that a real block is still allocated and tracked.
        var safeSize = Math.Max(size, 1);
        var allocation = Marshal.AllocHGlobal(safeSize);
        _allocations.Add(allocation);
        new Span<byte>((void*)allocation, safeSize).Clear();
        return (void*)allocation;
    }
}
