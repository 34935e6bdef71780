/*
 * Exposes dialog text and two button commands for binding. The constructor copies the text from
 * InfoDialogOptions and builds each command from the supplied action, or falls back to closing the
 * window passed as the command parameter.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Windows;

namespace BrareVan.TelriRen.WizardSteps.Dialogs;

public class InfoDialogViewModel : ObservableObject
{
    private IRelayCommand _primaryButtonCommand;
    private IRelayCommand _secondaryButtonCommand;
    public string Title { get; }
    public string Message { get; }
    public string PrimaryButtonText { get; }
    public string? SecondaryButtonText { get; }

    public IRelayCommand PrimaryButtonCommand
    {
        get => _primaryButtonCommand;
        private set
        {
            // Skips the change notification when the same command instance is assigned again, so
            // bindings only refresh on a real change.
            if (Equals(_primaryButtonCommand, value))
            {
                return;
            }

            _primaryButtonCommand = value;
            OnPropertyChanged(nameof(PrimaryButtonCommand));
        }
    }

    public IRelayCommand SecondaryButtonCommand
    {
        get => _secondaryButtonCommand;
        private set
        {
            if (Equals(_secondaryButtonCommand, value))
            {
                return;
            }

            _secondaryButtonCommand = value;
            OnPropertyChanged(nameof(SecondaryButtonCommand));
        }
    }

    public InfoDialogViewModel(InfoDialogOptions options)
    {
        Title = options.Title;
        Message = options.Message;
        PrimaryButtonText = options.PrimaryButtonText;
        SecondaryButtonText = options.SecondaryButtonText;

        SetButtonCommands(options);
    }

    private void SetButtonCommands(InfoDialogOptions options)
    {
        // A null action becomes CloseWindow, so a button with no callback still closes the dialog;
        // either way the command takes the window as its parameter.
        PrimaryButtonCommand = options.PrimaryButtonAction == null
            ? new RelayCommand<Window>(CloseWindow)
            : new RelayCommand<Window>(options.PrimaryButtonAction);

        // The secondary command is built even when SecondaryButtonText is null.
        SecondaryButtonCommand = options.SecondaryButtonAction == null
            ? new RelayCommand<Window>(CloseWindow)
            : new RelayCommand<Window>(options.SecondaryButtonAction);
    }

    private void CloseWindow(Window? window)
    {
        // A null parameter makes the command do nothing instead of throwing.
        window?.Close();
    }
}
