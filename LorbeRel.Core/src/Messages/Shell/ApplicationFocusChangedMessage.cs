using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Shell;

/// <summary> Published when the shell window gained or lost focus, with what it shows. </summary>
public record ApplicationFocusChangedMessage(object? ActiveItem, bool ShowOverlayColor, bool IsFocused) : IBaseEvent;
