/*
 * Contract for setting the account icon's flags for available update, failed payment, service
 * expiring soon and informational alert, each switched on or off separately.
 */
namespace BrareVan.LorbeRel.Security.Contracts.SearchBar
{
    public interface IAccountIconState
    {
        public void SetUpdateAvailable(bool available);
        public void SetPaymentFailed(bool failed);
        public void SetServiceExpiresSoon(bool expiresSoon);
        public void SetInformationalAlertAvailable(bool available);
    }
}
