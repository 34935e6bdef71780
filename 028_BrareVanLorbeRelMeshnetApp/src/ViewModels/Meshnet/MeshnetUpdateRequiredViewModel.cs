/*
 * Adds no members of its own. The constructor forwards the update checker, event facade,
 * translation provider and Meshnet state controller to MeshnetDeprecatedComponentViewModel, so the
 * screen's behaviour comes entirely from that base class.
 */
using Microsoft.Extensions.Options;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Updates;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetUpdateRequiredViewModel : MeshnetDeprecatedComponentViewModel
{
    public MeshnetUpdateRequiredViewModel(
        IAppUpdateChecker appUpdateChecker,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider,
        IMeshnetStateController meshnetStateController)
        : base(appUpdateChecker, eventFacade, translationProvider, meshnetStateController)
    {
    }
}
