using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Loading;

/// <summary>
/// The shell's "Loading" screen: a spinner shown while the app is loading; it has no state of its own.
/// </summary>
public class LoadingViewModel : Screen;
