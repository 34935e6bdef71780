using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Loading;

/// <summary>
/// The shell's "Closing" screen: a spinner shown while the app is closing; it has no state of its own.
/// </summary>
public class ClosingViewModel : Screen;
