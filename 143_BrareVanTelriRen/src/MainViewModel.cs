/*
 * Holds the main window's state around the active wizard step: the navigation button text keys and
 * enabled flags, the language list and selection, and an overlay flag. Setting ActiveItem or
 * SelectedLanguage copies the button state from the current IWizardStep, and a language change
 * also switches the shared translation manager's culture. The two button commands do no work of
 * their own; they await whatever delegates IMainActionState holds when they execute. Every setter
 * raises PropertyChanged only when the value differs.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Helpers;
using BrareVan.TelriRen.Localization;
using BrareVan.TelriRen.Shared.Localization;
using BrareVan.TelriRen.Shared.Translations;

namespace BrareVan.TelriRen;

public class MainViewModel : ObservableObject
{
    /// <summary>
    /// This is read again on every command execution, so later changes to its actions take effect
    /// without rebuilding the commands.
    /// </summary>
    private readonly IMainActionState _actionState;
    private ObservableObject _activeItem;

    public ObservableObject ActiveItem
    {
        get => _activeItem;
        set
        {
            if (Equals(_activeItem, value))
            {
                return;
            }

            _activeItem = value;
            // ActiveItemChanged runs first, so the button properties have raised their own changes
            // before ActiveItem's change is raised.
            ActiveItemChanged();
            OnPropertyChanged(nameof(ActiveItem));
        }
    }

    /// <summary>
    /// The getter builds a new AsyncRelayCommand on every read, so each binding that reads it gets
    /// its own instance.
    /// </summary>
    public IRelayCommand PrimaryButtonCommand => new AsyncRelayCommand(ExecutePrimaryAction);

    public IRelayCommand SecondaryButtonCommand => new AsyncRelayCommand(ExecuteSecondaryAction);

    // this property represents the translation key used for the primary button text
    private TranslationKeys? _primaryButtonTextKey;
    public TranslationKeys? PrimaryButtonTextKey
    {
        get => _primaryButtonTextKey;
        private set
        {
            if (value == _primaryButtonTextKey)
            {
                return;
            }

            _primaryButtonTextKey = value;
            OnPropertyChanged(nameof(PrimaryButtonTextKey));
        }
    }

    // this property represents the translation key used for the secondary button text
    private TranslationKeys? _secondaryButtonTextKey;

    public TranslationKeys? SecondaryButtonTextKey
    {
        get => _secondaryButtonTextKey;
        private set
        {
            if (value == _secondaryButtonTextKey)
            {
                return;
            }

            _secondaryButtonTextKey = value;
            OnPropertyChanged(nameof(SecondaryButtonTextKey));
        }
    }

    private bool _isPrimaryButtonEnabled;
    public bool IsPrimaryButtonEnabled
    {
        get => _isPrimaryButtonEnabled;
        set
        {
            if (_isPrimaryButtonEnabled == value)
            {
                return;
            }

            _isPrimaryButtonEnabled = value;
            OnPropertyChanged(nameof(IsPrimaryButtonEnabled));
        }
    }

    private bool _isSecondaryButtonEnabled;
    public bool IsSecondaryButtonEnabled
    {
        get => _isSecondaryButtonEnabled;
        set
        {
            if (_isSecondaryButtonEnabled == value)
            {
                return;
            }

            _isSecondaryButtonEnabled = value;
            OnPropertyChanged(nameof(IsSecondaryButtonEnabled));
        }
    }

    private bool _isLocalizationEnabled;
    public bool IsLocalizationEnabled
    {
        get => _isLocalizationEnabled;
        set
        {
            if (_isLocalizationEnabled == value)
            {
                return;
            }

            _isLocalizationEnabled = value;
            OnPropertyChanged(nameof(IsLocalizationEnabled));
        }
    }

    private bool _showOverlayColor;
    public bool ShowOverlayColor
    {
        get => _showOverlayColor;
        set
        {
            if (_showOverlayColor == value)
            {
                return;
            }

            _showOverlayColor = value;
            OnPropertyChanged(nameof(ShowOverlayColor));
        }
    }

    public MainViewModel(IMainActionState actionState)
    {
        _actionState = actionState;

        // The languages are copied once at construction. SelectedLanguage stays null until
        // something sets it.
        Languages = new ObservableCollection<TranslationLanguageEntry>(AvailableLanguages.Collection);
    }

    public ObservableCollection<TranslationLanguageEntry> Languages { get; }

    private TranslationLanguageEntry _selectedLanguage;

    public TranslationLanguageEntry SelectedLanguage
    {
        get => _selectedLanguage;
        set
        {
            if (_selectedLanguage == value)
            {
                return;
            }

            _selectedLanguage = value;
            SelectedLanguageChanged();
            OnPropertyChanged(nameof(SelectedLanguage));
        }
    }

    private void SelectedLanguageChanged()
    {
        // If CountryCode is not a known culture name, the CultureInfo constructor throws inside
        // the setter, before SelectedLanguage's change is raised. Afterwards the button keys are
        // copied again so the text follows the new language.
        TranslationManagerProvider.GetSingletonManager().CurrentLanguage = new CultureInfo(SelectedLanguage.CountryCode);
        UpdateNavigationButtonsText(ActiveItem as IWizardStep);
    }

    private void ActiveItemChanged()
    {
        // An ActiveItem that is not an IWizardStep leaves the previous step's button state in
        // place.
        if (ActiveItem is IWizardStep activeItem)
        {
            UpdateNavigationButtonsText(activeItem);
        }
    }

    public void UpdateNavigationButtonsText(IWizardStep currentActiveVm)
    {
        if (currentActiveVm == null)
        {
            return;
        }

        // The step's values are copied, not bound. A later change on the step shows only after
        // this method runs again, for example through a new ActiveItem or language.
        PrimaryButtonTextKey = currentActiveVm.PrimaryNavigationButtonTextKey;
        SecondaryButtonTextKey = currentActiveVm.SecondaryNavigationButtonTextKey;
        IsPrimaryButtonEnabled = currentActiveVm.IsPrimaryNavigationButtonEnabled;
        IsSecondaryButtonEnabled = currentActiveVm.IsSecondaryNavigationButtonEnabled;
    }

    private async Task ExecutePrimaryAction()
    {
        // With no action set, the command completes without doing anything.
        if (_actionState.PrimaryAction != null)
        {
            await _actionState.PrimaryAction();
        }
    }

    private async Task ExecuteSecondaryAction()
    {
        if (_actionState.SecondaryAction != null)
        {
            await _actionState.SecondaryAction();
        }
    }
}
