using System;
using System.Collections.Generic;

namespace PrineVan;

/// <summary>
/// Only one instance is current at a time. Every member except Disable throws once this instance is
/// no longer current, including after a later Create.
/// </summary>
public class AiAgentProtection
{
    private const string LogSource = "ai_agent_protection";
    private static readonly object _currentLock = new();
    private static AiAgentProtection? _current;

    private Action<AiAgentEvent>? _onAiAgentEvent;
    /// <summary>
    /// Kept in a field so the delegate handed to native code stays referenced for as long as this
    /// object lives.
    /// </summary>
    private readonly PrineVanH.OnAiAgentEventDelegate _onAiAgentEventDelegate;

    private AiAgentProtection()
    {
        _onAiAgentEventDelegate = OnAiAgentEventWrapper;
    }

    internal static AiAgentProtection Create()
    {
        var protection = new AiAgentProtection();
        lock (_currentLock)
        {
            // Replaces any earlier instance, which from then on behaves as disabled.
            _current = protection;
        }
        return protection;
    }

    internal static AiAgentProtection? Current
    {
        get { lock (_currentLock) { return _current; } }
    }

    internal static void Invalidate(AiAgentProtection handle)
    {
        lock (_currentLock)
        {
            // Clears only if this handle is still current, so a stale handle cannot drop a newer
            // instance.
            if (ReferenceEquals(_current, handle))
            {
                _current = null;
            }
        }
    }

    private bool IsCurrent
    {
        get { lock (_currentLock) { return ReferenceEquals(_current, this); } }
    }

    private void ThrowIfDisabled()
    {
        if (!IsCurrent)
        {
            throw new NgException("AI agent protection was disabled",
                Result.AiAgentProtectionDisabled);
        }
    }

    /// <summary>
    /// Sets the callback invoked for every observed AI agent event, or null to unregister.
    /// </summary>
    /// <exception cref="NgException">Thrown if the callback cannot be registered.</exception>
    public Action<AiAgentEvent>? OnAiAgentEvent
    {
        set
        {
            ThrowIfDisabled();
            // Native registration happens first. The managed callback changes only if it succeeds,
            // so a failed set keeps the previous callback.
            NgException.ThrowOnNgError(
                PrineVanH.NgSetOnAiAgentEvent(value == null ? null : _onAiAgentEventDelegate),
                "Could not set OnAiAgentEvent");
            _onAiAgentEvent = value;
        }
    }

    /// <summary>
    /// Starts the AI agent protection feature.
    /// </summary>
    /// <exception cref="NgException">Thrown if the feature cannot be started.</exception>
    public void Start()
    {
        ThrowIfDisabled();
        NgException.ThrowOnNgError(PrineVanH.NgAiAgentProtectionStart(),
            "Failed to start AI agent protection");
    }

    /// <summary>
    /// Stops the AI agent protection feature.
    /// </summary>
    /// <exception cref="NgException">Thrown if the feature cannot be stopped.</exception>
    public void Stop()
    {
        ThrowIfDisabled();
        NgException.ThrowOnNgError(PrineVanH.NgAiAgentProtectionStop(),
            "Failed to stop AI agent protection");
    }

    /// <summary>
    /// Disables the AI agent protection module.
    /// Repeated calls are no-ops.
    /// </summary>
    public void Disable()
    {
        if (!IsCurrent)
        {
            return;
        }

        var result = PrineVanH.NgDisableAiAgentProtection();
        // A disabled result also counts as success, so a repeated disable still invalidates this
        // handle instead of throwing.
        if (result == Result.Ok || result == Result.AiAgentProtectionDisabled)
        {
            Invalidate(this);
            return;
        }

        NgException.ThrowOnNgError(result, "Failed to disable AI agent protection");
    }

    /// <summary>
    /// Gets the list of AI agent tools detected on the system and their protection status.
    /// </summary>
    /// <exception cref="NgException">Thrown if the agent list cannot be retrieved.</exception>
    /// <returns>The detected AI agent tools.</returns>
    public List<AiAgent> GetAgents()
    {
        ThrowIfDisabled();
        var resultPtr = PrineVanH.NgAiAgentProtectionGetAgents();
        // A null pointer is the only failure signal here, so it is reported as Result.Fail.
        if (resultPtr == IntPtr.Zero)
        {
            throw new NgException("Failed to get the AI agent list", Result.Fail);
        }

        // The string is copied out before the native buffer is freed. Reading after NgFreeString
        // would touch released memory.
        var resultString = resultPtr.GetUtf8String() ?? string.Empty;
        PrineVanH.NgFreeString(resultPtr);

        return Json.Deserialize<List<AiAgent>>(resultString);
    }

    /// <summary>
    /// Installs the AI agent hooks.
    /// </summary>
    /// <exception cref="NgException">Thrown if the hooks cannot be installed.</exception>
    public void InstallHooks()
    {
        ThrowIfDisabled();
        NgException.ThrowOnNgError(PrineVanH.NgAiAgentProtectionInstallHooks(),
            "Failed to install the AI agent hooks");
    }

    /// <summary>
    /// Removes the AI agent hooks.
    /// </summary>
    /// <exception cref="NgException">Thrown if the hooks cannot be removed.</exception>
    public void RemoveHooks()
    {
        ThrowIfDisabled();
        NgException.ThrowOnNgError(PrineVanH.NgAiAgentProtectionRemoveHooks(),
            "Failed to remove the AI agent hooks");
    }

    /// <summary>
    /// Sets the allowlist of the AI agent protection module.
    /// </summary>
    /// <param name="entries">The allowlist entries.</param>
    /// <exception cref="NgException">Thrown if the allowlist cannot be set.</exception>
    public void SetAllowList(IEnumerable<string> entries)
    {
        ThrowIfDisabled();
        // The buffer is disposed only after the native call returns.
        using var list = new Utf8String(Json.Serialize(entries));
        NgException.ThrowOnNgError(
            PrineVanH.NgAiAgentProtectionSetAllowList((IntPtr)list, list.Length),
            "Failed to set the AI agent allowlist");
    }

    private void OnAiAgentEventWrapper(IntPtr eventJson, ulong eventJsonLength)
    {
        // Nothing may propagate back into the native caller, so every failure is logged and
        // swallowed.
        try
        {
            var eventData = eventJson.GetUtf8String(eventJsonLength);
            // Events with no readable data are dropped without calling the callback.
            if (eventData == null)
            {
                return;
            }

            var aiAgentEvent = Json.Deserialize<AiAgentEvent>(eventData);
            // The field is read at delivery time. After unregistering, events are ignored.
            _onAiAgentEvent?.Invoke(aiAgentEvent);
        }
        catch (Exception exception)
        {
            Logger.LogError(LogSource, $"AI agent event callback failed: {exception}");
        }
    }
}
