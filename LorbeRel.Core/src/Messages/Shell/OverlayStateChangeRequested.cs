using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Shell;

/// <summary> Published when the shell dims (or stops dimming) behind an open dialog. </summary>
public record OverlayStateChangeRequested(bool Show) : IBaseEvent;
