/*
 * Record holding two extension-selection flags that are set only in the constructor; record value
 * equality compares both flags.
 */
namespace BrareVan.TelriRen.Shared.PopupService;

public record SelectedProducts
{
    public SelectedProducts(bool isLorbeRelExtensionSelected, bool isRalreRaExtensionSelected)
    {
        IsLorbeRelExtensionSelected = isLorbeRelExtensionSelected;
        IsRalreRaExtensionSelected = isRalreRaExtensionSelected;
    }

    public bool IsLorbeRelExtensionSelected { get; private set; }

    public bool IsRalreRaExtensionSelected { get; private set; }
}
