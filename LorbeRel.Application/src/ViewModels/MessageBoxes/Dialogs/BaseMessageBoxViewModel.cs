namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

/// <summary>
/// The app's message boxes: the shared base's buttons and result, under the app's own name so the
/// dialog service can tell them from the modules' boxes (whose accept action it resolves differently).
/// </summary>
public abstract class BaseMessageBoxViewModel : BrareVan.LorbeRel.Infrastructure.UI.Abstractions.BaseMessageBoxViewModel;
