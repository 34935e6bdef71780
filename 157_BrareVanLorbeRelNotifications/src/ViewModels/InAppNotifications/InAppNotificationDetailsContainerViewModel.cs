/*
 * Hosts one notification details view model at a time inside a popup window. The resolver hands it
 * a details instance through SetNotificationDetailsVm. The container stores it in Details, makes
 * it the conductor's active item and drops the previous one. Footer state (which buttons exist,
 * their actions and the layout) is read through from the current details, and footer clicks are
 * forwarded to it. A details view can publish a close request, and Handle answers it by closing
 * the popup. Activation activates Details and hooks Deactivated, which publishes
 * InAppnotificationDetailsContainerDisabled once when the popup goes away.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using RalsaFen.Controls.Controls.Window.PopupWindow;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Messages.InAppNotifications;
using BrareVan.LorbeRel.Common.Extensions;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications;

public class InAppNotificationDetailsContainerViewModel : Conductor<IInAppNotificationDetails>.Collection.OneActive, IUiEventHandler<InAppnotificationDetailsContainerCloseRequest>
{
    private readonly IEventFacade _eventFacade;

    public InAppNotificationDetailsContainerViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    private IInAppNotificationDetails? _details;

    public IInAppNotificationDetails? Details
    {
        get => _details;
        private set
        {
            if (Equals(_details, value))
            {
                return;
            }

            _details = value;
            // Every footer property is derived from Details, so each one is raised here. This only
            // happens when the instance actually changes.
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(PrimaryActionExists)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(FooterLayoutType)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SecondaryActionExists)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(PrimaryAction)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(SecondaryAction)));
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Details)));
        }
    }

    /// <summary>
    /// Example: with dynamic details both flags are false, which gives None. A standard
    /// notification with one action gives ButtonsOnly.
    /// </summary>
    public PopupWindowFooterLayoutType FooterLayoutType
    {
        get
        {
            if (!PrimaryActionExists && !SecondaryActionExists)
            {
                return PopupWindowFooterLayoutType.None;
            }
            else
            {
                return PopupWindowFooterLayoutType.ButtonsOnly;
            }
        }
    }

    private WindowState _windowState;

    /// <summary>
    /// RaiseMinimizedWindow restores this state from Minimized to Normal when a new request arrives
    /// for an open popup.
    /// </summary>
    public WindowState WindowStateProperty
    {
        get => _windowState;
        set
        {
            if (_windowState == value)
            {
                return;
            }

            _windowState = value;
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(WindowStateProperty)));
        }
    }


    /// <summary>
    /// Details is set before the active item changes so bindings already see the new view when it
    /// activates; while the popup is open the old item is closed and removed from the conductor.
    /// </summary>
    public async Task SetNotificationDetailsVm(IInAppNotificationDetails? details)
    {
        var previous = ActiveItem;
        Details = details;
        await ChangeActiveItemAsync(details, IsActive);
        // Removing the previous item keeps Items limited to the current details, so replaced views
        // do not pile up in the conductor.
        Items.Remove(previous);
        NotifyOfPropertyChange(nameof(FooterLayoutType));
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Subscribed on each activation and removed inside OnDeactivated, so each open/close cycle
        // publishes the disabled event once.
        Deactivated += OnDeactivated;

        // The resolver sets Details before showing the popup, so activating the container also
        // activates the current details.
        await ActivateItemAsync(Details, cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task Handle(InAppnotificationDetailsContainerCloseRequest message, CancellationToken cancellationToken)
    {
        // Close requests come from details views after a footer action or a closing dynamic
        // button. Closing the container also deactivates its active item.
        await TryCloseAsync();
    }

    public void RaiseMinimizedWindow()
    {
        if (WindowStateProperty == WindowState.Minimized)
        {
            WindowStateProperty = WindowState.Normal;
        }
    }

    public async Task RaisePrimaryActionEvent()
    {
        // Forwards the click to the current details. Dynamic details return a completed task.
        await Details!.RaisePrimaryActionEvent();
    }

    public async Task RaiseSecondaryActionEvent()
    {
        await Details!.RaiseSecondaryActionEvent();
    }

    private async Task OnDeactivated(object sender, DeactivationEventArgs e)
    {
        await _eventFacade.PublishAsync(new InAppnotificationDetailsContainerDisabled());
        // The handler removes itself, so reopening the popup does not stack duplicate handlers.
        Deactivated -= OnDeactivated;
    }

    /// <summary>
    /// With no details this falls back to false, which keeps the footer layout at None.
    /// </summary>
    public bool PrimaryActionExists => Details?.PrimaryActionExists ?? default;
    public bool SecondaryActionExists => Details?.SecondaryActionExists ?? default;
    public InAppNotificationAction? PrimaryAction => Details?.PrimaryAction;
    public InAppNotificationAction? SecondaryAction => Details?.SecondaryAction;
}
