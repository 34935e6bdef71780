/*
 * Observable availability flag for a security suite zone view; setting the same value again raises
 * no notification, so bindings update only on real changes.
 */
using Caliburn.Micro;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.ProductHub;

public class SecuritySuiteZoneViewState : PropertyChangedBase
{
    private bool _available;

    public bool Available { 
        get => _available;
        set
        {
            if (_available == value)
            {
                return;
            }

            _available = value;
            NotifyOfPropertyChange(nameof(Available));
        }
    }
}
