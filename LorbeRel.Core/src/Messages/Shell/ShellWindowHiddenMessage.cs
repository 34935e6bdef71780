using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Shell;

/// <summary> Published when the shell window was hidden (to the tray). </summary>
public record ShellWindowHiddenMessage : IBaseEvent;
