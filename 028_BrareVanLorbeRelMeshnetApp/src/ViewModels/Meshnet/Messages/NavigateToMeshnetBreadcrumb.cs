/*
 * In-process notification, published through MediatR, that carries the breadcrumb to navigate to
 * in the meshnet view; the breadcrumb is a settable property filled in after construction.
 */
using System.Diagnostics.CodeAnalysis;
using MediatR;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;

[SuppressMessage("GeneratedCode", "Makes internal code usable accros remote scenes, do not delete!")]
internal class NavigateToMeshnetBreadcrumb : IBaseEvent, INotification
{
    public IBreadcrumb Breadcrumb { get; set; }
}
