/*
 * Base for Caliburn.Micro dialog screens with up to three buttons. Each button handler records an
 * Accept, Decline or Cancel result and then closes the screen with the matching dialog result of
 * true, false or null.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public abstract class BaseMessageBoxViewModel : Screen
{
    /// <summary>
    /// Starts as Cancel, so a dialog closed without any button reports Cancel.
    /// </summary>
    private ConfirmationDialogResult _result = ConfirmationDialogResult.Cancel;

    public ConfirmationDialogResult Result
    {
        get => _result;
        private set
        {
            if (_result == value)
            {
                return;
            }
            _result = value;
            NotifyOfPropertyChange(nameof(Result));
        }
    }

    public virtual async Task OnPrimaryButtonClicked()
    {
        Result = ConfirmationDialogResult.Accept;
        await TryCloseAsync(true);
    }

    public virtual async Task OnSecondaryButtonClicked()
    {
        Result = ConfirmationDialogResult.Decline;
        await TryCloseAsync(false);
    }

    public virtual async Task OnTertiaryButtonClicked()
    {
        Result = ConfirmationDialogResult.Cancel;
        await TryCloseAsync();
    }
}
