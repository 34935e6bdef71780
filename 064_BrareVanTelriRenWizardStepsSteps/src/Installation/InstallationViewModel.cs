/*
 * View model of the installation wizard step. Activating the step starts the product installer and
 * waits for it; finishing the step does nothing. Its properties hold navigation button labels and
 * enabled flags, progress, the progress label, rollback state and weight, and each setter raises
 * PropertyChanged only when the value actually changes, so other code can update them repeatedly
 * without causing redundant refreshes.
 */
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Shared.Translations;
using BrareVan.TelriRen.WizardSteps.Steps.Installation.InstallationHandling;
using CommunityToolkit.Mvvm.ComponentModel;

namespace BrareVan.TelriRen.WizardSteps.Steps.Installation;

public class InstallationViewModel : ObservableObject, IWizardStep, IInstallationViewModel
{
    private readonly IProductInstaller _productInstaller;
    private int _progress;
    /// <summary>
    /// Starts at 3; the setter raises a change notification only for a different value.
    /// </summary>
    private int _weight = 3;
    /// <summary>
    /// Initial button state: primary shows Cancel and is disabled, secondary shows Retry and is
    /// enabled.
    /// </summary>
    private TranslationKeys? _primaryNavigationButtonTextKey = TranslationKeys.Cancel;
    private TranslationKeys? _secondaryNavigationButtonTextKey = TranslationKeys.Retry;
    private bool _isPrimaryNavigationButtonEnabled;
    private bool _isSecondaryNavigationButtonEnabled = true;
    private bool _isRollingBack;
    /// <summary>
    /// The progress label starts with the installation-progress key.
    /// </summary>
    private TranslationKeys? _installationProgressLabel = TranslationKeys.InstallationView_Progress;

    public InstallationViewModel(IProductInstaller productInstaller)
    {
        _productInstaller = productInstaller;
    }

    /// <summary>
    /// Exceptions from the installer's Start surface to whoever awaits OnActivated.
    /// </summary>
    public async Task OnActivated()
    {
        await _productInstaller.Start();
    }

    public Task OnFinished()
    {
        return Task.CompletedTask;
    }

    public int Weight
    {
        get { return _weight; }
        set
        {
            if (_weight == value)
            {
                return;
            }
            _weight = value;
            OnPropertyChanged(nameof(Weight));
        }
    }

    public TranslationKeys? PrimaryNavigationButtonTextKey
    {
        get => _primaryNavigationButtonTextKey;
        set
        {
            if (_primaryNavigationButtonTextKey == value)
            {
                return;
            }
            _primaryNavigationButtonTextKey = value;
            OnPropertyChanged(nameof(PrimaryNavigationButtonTextKey));
        }
    }

    public TranslationKeys? SecondaryNavigationButtonTextKey
    {
        get => _secondaryNavigationButtonTextKey;
        set
        {
            if (_secondaryNavigationButtonTextKey == value)
            {
                return;
            }

            _secondaryNavigationButtonTextKey = value;
            OnPropertyChanged(nameof(SecondaryNavigationButtonTextKey));
        }
    }

    public bool IsPrimaryNavigationButtonEnabled
    {
        get => _isPrimaryNavigationButtonEnabled;
        set
        {
            if (_isPrimaryNavigationButtonEnabled == value)
            {
                return;
            }

            _isPrimaryNavigationButtonEnabled = value;
            OnPropertyChanged(nameof(IsPrimaryNavigationButtonEnabled));
        }
    }

    public bool IsSecondaryNavigationButtonEnabled
    {
        get => _isSecondaryNavigationButtonEnabled;
        set
        {
            if (_isSecondaryNavigationButtonEnabled == value)
            {
                return;
            }

            _isSecondaryNavigationButtonEnabled = value;
            OnPropertyChanged(nameof(IsSecondaryNavigationButtonEnabled));
        }
    }

    public TranslationKeys? InstallationProgressLabel
    {
        get => _installationProgressLabel;
        set
        {
            if(_installationProgressLabel == value)
            {
                return;
            }

            _installationProgressLabel = value;
            OnPropertyChanged(nameof(InstallationProgressLabel));
        }
    }

    public int Progress
    {
        get => _progress;
        set
        {
            if (_progress == value)
            {
                return;
            }
            // SetProperty raises PropertyChanged for Progress; the two extra notifications make
            // bindings re-read the derived percentage text and the label, which has no other link
            // to Progress.
            _ = SetProperty(ref _progress, value);
            OnPropertyChanged(nameof(ProgressInPercentageText));
            OnPropertyChanged(nameof(InstallationProgressLabel));
        }
    }

    public bool IsRollingBack
    {
        get => _isRollingBack;
        set
        {
            if (_isRollingBack == value)
            {
                return;
            }

            _isRollingBack = value;
            OnPropertyChanged(nameof(IsRollingBack));
        }
    }

    /// <summary>
    /// Has no backing field and is refreshed only through the Progress setter; for example,
    /// Progress 42 gives "42%".
    /// </summary>
    public string ProgressInPercentageText => $"{Progress}%";
}
