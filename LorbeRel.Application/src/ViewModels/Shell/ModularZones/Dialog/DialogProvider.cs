using System;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Dialog;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using LorbeRel.Application.UIServices.Navigation.Dialog;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

namespace LorbeRel.Application.ViewModels.Shell.ModularZones.Dialog;

/// <summary>
/// Shows the modules' dialogs over the shell and runs the callback of the button that closed them.
/// </summary>
public class DialogProvider(IServiceProvider serviceProvider, IDialogService dialogService) : IDialogProvider
{
    public async Task<ConfirmationDialogResult> Show<TView>(DialogProperties properties)
        where TView : FrameworkElement
    {
        var window = new Window
        {
            Title = properties.Title ?? string.Empty,
            Content = Activator.CreateInstance<TView>(),
            DataContext = properties.DataContext,
            SizeToContent = SizeToContent.WidthAndHeight,
            Owner = System.Windows.Application.Current?.MainWindow,
        };
        ConfirmationDialogResult result = window.ShowDialog();
        await RunCallback(properties, result);
        return result;
    }

    public async Task<TResult?> Show<TView, TViewModel, TResult>()
        where TView : Window
        where TViewModel : Screen, IDialog<TResult>
    {
        var viewModel = serviceProvider.GetRequiredService<TViewModel>();
        var view = Activator.CreateInstance<TView>();
        ViewModelBinder.Bind(viewModel, view, null);
        await ((IActivate)viewModel).ActivateAsync();
        view.ShowDialog();
        return viewModel.Result;
    }

    public async Task<ConfirmationDialogResult> ShowMessageBox(DialogProperties properties)
    {
        var result = await dialogService.ShowCustomConfirmationDialog(new ConfirmationDialogViewModel(
            properties.Title ?? string.Empty,
            properties.Message ?? string.Empty,
            properties.YesButton.Content,
            properties.NoButton.Content,
            properties.CancelButton.Content,
            properties.IsLarge));
        await RunCallback(properties, result);
        return result;
    }

    public async Task<ConfirmationDialogWithCheckBoxResult> ShowMessageBoxWithCheckBox(DialogPropertiesWithCheckBox properties)
    {
        var result = await dialogService.ShowConfirmationDialogWithCheckBox(properties);
        await RunCallback(properties, result.Result);
        return result;
    }

    private static async Task RunCallback(DialogProperties properties, ConfirmationDialogResult result)
    {
        var (button, index) = result == ConfirmationDialogResult.Accept ? (properties.YesButton, ButtonIndex.Yes)
            : result == ConfirmationDialogResult.Decline ? (properties.NoButton, ButtonIndex.No)
            : (properties.CancelButton, ButtonIndex.Cancel);
        if (button.Callback is not null)
        {
            await button.Callback(new DialogArgs(index));
        }

        if (properties.CloseCallback is not null)
        {
            await properties.CloseCallback();
        }
    }
}
