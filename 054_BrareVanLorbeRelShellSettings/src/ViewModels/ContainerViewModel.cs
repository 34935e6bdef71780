/*
 * Acts as the settings menu root. It conducts one GroupContainerViewModel tab at a time, fills its
 * tabs from the settings zone on first initialization, and shows the first tab whenever it is
 * activated. A menu-item click command activates the clicked tab, and the one-active conductor
 * then replaces the tab shown before. It also exposes the settings icon, tooltip and alt text,
 * with SetState switching the icon between its plain and selected forms.
 */
using IconState = BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls;
using BrareVan.LorbeRel.Shell.Abstractions.Main;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using BrareVan.LorbeRel.Shell.Settings.Localization;
using BrareVan.LorbeRel.Shell.Settings.Zone;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Extensions;
using IconType = RalsaFen.Controls.Controls.Icons.IconTypes;

namespace BrareVan.LorbeRel.Shell.Settings.ViewModels;

internal partial class ContainerViewModel : Conductor<GroupContainerViewModel>.Collection.OneActive,
    IIconState,
    ITooltip,
    ISettingsIcon
{
    private readonly ISettingsZone _zone;
    private readonly ILogger<ContainerViewModel> _logger;

    public IAsyncRelayCommand MenuItemClickCommand { get; }

    public string TooltipText => TranslationKeys.SettingsText.GetEnumValue();

    public Abstractions.Main.IconState.Icon Icon { get; }

    public ContainerViewModel(ISettingsZone zone, ICommandFactory commandFactory, ILogger<ContainerViewModel> logger)
    {
        // Icon is created here with the plain settings type, so SetState and bindings always find
        // an instance to change.
        Icon = new Abstractions.Main.IconState.Icon()
        {
            Type = IconType.Settings,
        };

        _zone = zone;
        _logger = logger;
        // The factory command takes the clicked tab as its parameter and passes it, with the
        // cancellation token, to ActivateSelectedTab.
        MenuItemClickCommand =
            commandFactory.Create<GroupContainerViewModel>(
                nameof(MenuItemClickCommand),
                ActivateSelectedTab);
    }

    /// <summary>
    /// A null state resets only the icon type and leaves Icon.State as it was. Any other state is
    /// parsed by name into State. A name that State lacks is logged and leaves the icon unchanged.
    /// A match switches to the selected icon and copies the state across with a value cast.
    /// </summary>
    public void SetState(Enum? state)
    {
        if (state is null)
        {
            Icon.Type = IconType.Settings;
            return;
        }

        if (!Enum.TryParse(state.ToString(), out State controlState))
        {
            LogCouldNotParseIconState(state);
            return;
        }

        Icon.Type = IconType.SettingsSelected;
        Icon.State = (IconState.State)controlState;
    }

    private Task ActivateSelectedTab(GroupContainerViewModel selectedItem, CancellationToken ct)
    {
        return ActivateItemAsync(selectedItem, ct);
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // The zone is initialized before its Items are read, so the tabs added are the ones it
        // holds after initialization.
        _zone.Initialize();
        Items.AddRange(_zone.Items);

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The first tab is chosen before base activation, so each activation opens on the first
        // tab. With no tabs, ActiveItem becomes null.
        ActiveItem = Items.FirstOrDefault();
        await base.OnActivateAsync(cancellationToken);
    }

    public override string ToString()
    {
        // Returns the localized menu alt text with a period appended.
        return $"{TranslationKeys.SettingsMenuAltText.GetEnumValue()}.";
    }

    [LoggerMessage(Level = LogLevel.Error, Message = "Could not parse '{value}' icon state")]
    private partial void LogCouldNotParseIconState(Enum value);

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating default settings tab")]
    private partial void LogActivatingDefaultTab();

    [LoggerMessage(Level = LogLevel.Debug, Message = "Activating settings tab '{id}'")]
    private partial void LogActivatingTab(string id);
}
