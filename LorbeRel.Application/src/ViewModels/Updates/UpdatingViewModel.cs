using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Updates;

/// <summary>
/// The shell's "Updating" screen: a spinner shown while an update installs; it has no state of its own.
/// </summary>
public class UpdatingViewModel : Screen;
