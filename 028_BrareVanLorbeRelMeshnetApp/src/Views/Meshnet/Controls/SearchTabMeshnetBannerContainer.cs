/*
 * A lookless control that exposes a Meshnet banner state and two asynchronous commands for a theme
 * template keyed on this type. It holds no logic: the template decides how State maps to what is
 * shown, and the commands pass through as set. The alias pins the state type to the view-model
 * enum.
 */
using System.Windows;
using System.Windows.Controls;
using CommunityToolkit.Mvvm.Input;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Enums;
using ApplicationMeshnetBannersState = BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Enums.MeshnetBannersState;

namespace BrareVan.LorbeRel.Meshnet.App.Views.Meshnet.Controls;

public class SearchTabMeshnetBannerContainer : Control
{
    /// <summary>
    /// The metadata default is the default value of the enum property type.
    /// </summary>
    public static readonly DependencyProperty StateProperty =
        DependencyProperty.Register(
            nameof(State),
            typeof(ApplicationMeshnetBannersState),
            typeof(SearchTabMeshnetBannerContainer),
            new PropertyMetadata(default(ApplicationMeshnetBannersState)));

    /// <summary>
    /// Both command properties accept only IAsyncRelayCommand values, and the property system
    /// rejects other command types. Both default to null, so the template's buttons have no action
    /// until a command is bound.
    /// </summary>
    public static readonly DependencyProperty TurnOnClickedCommandProperty =
        DependencyProperty.Register(
            nameof(TurnOnClickedCommand),
            typeof(IAsyncRelayCommand),
            typeof(SearchTabMeshnetBannerContainer),
            new PropertyMetadata(null));

    public static readonly DependencyProperty LinkDeviceClickedCommandProperty =
        DependencyProperty.Register(
            nameof(LinkDeviceClickedCommand),
            typeof(IAsyncRelayCommand),
            typeof(SearchTabMeshnetBannerContainer),
            new PropertyMetadata(null));

    /// <summary>
    /// Makes the theme style keyed on this type the default style, and that style supplies the
    /// control's template.
    /// </summary>
    static SearchTabMeshnetBannerContainer()
    {
        DefaultStyleKeyProperty.OverrideMetadata(
            typeof(SearchTabMeshnetBannerContainer),
            new FrameworkPropertyMetadata(typeof(SearchTabMeshnetBannerContainer)));
    }

    public ApplicationMeshnetBannersState State
    {
        get => (ApplicationMeshnetBannersState)GetValue(StateProperty);
        set => SetValue(StateProperty, value);
    }

    public IAsyncRelayCommand TurnOnClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(TurnOnClickedCommandProperty);
        set => SetValue(TurnOnClickedCommandProperty, value);
    }

    public IAsyncRelayCommand LinkDeviceClickedCommand
    {
        get => (IAsyncRelayCommand)GetValue(LinkDeviceClickedCommandProperty);
        set => SetValue(LinkDeviceClickedCommandProperty, value);
    }
}
