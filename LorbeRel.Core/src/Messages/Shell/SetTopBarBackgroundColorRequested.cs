using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Shell;

/// <summary> Published when a screen asks for the title bar's background colour. </summary>
public record SetTopBarBackgroundColorRequested(string ColorHex) : IBaseEvent;
