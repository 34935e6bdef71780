namespace BrareVan.LorbeRel.Security.UI.Expiration.Services;

public interface ICreditCardExpirationAlertController
{
    HighImportanceAlertUpdated LatestNotification { get; }

    bool IsExpirationAlertActive { get; }

    bool IsPaymentFailed { get; }
}
