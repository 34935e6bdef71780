using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Messages.Updates;

/// <summary>
/// The user accepted installing the update interactively: the action message of <see cref="UpdaterRequiredUserInput"/> for an install.
/// </summary>
public record InteractiveUpdateRequested : IBaseEvent;
