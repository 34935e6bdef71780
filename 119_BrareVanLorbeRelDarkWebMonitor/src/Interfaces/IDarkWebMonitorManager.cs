/*
 * Exposes the current state and async operations to refresh it, force a refresh, enable the
 * feature, or reset.
 */
using BrareVan.LorbeRel.DarkWebMonitor.Models;

namespace BrareVan.LorbeRel.DarkWebMonitor.Interfaces;

public interface IDarkWebMonitorManager
{
    DarkWebMonitorState CurrentState { get; }

    Task<bool> TryRefreshState();

    Task<bool> TryForceRefreshState();

    Task<bool> TryEnableFeature();

    Task Reset();
}
