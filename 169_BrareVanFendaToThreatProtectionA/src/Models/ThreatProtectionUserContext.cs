/*
 * Plain data holder for a user's fingerprint, subscription orders and service descriptors. It has
 * no logic of its own.
 */
using BrareVan.CaldeTo.Utils.Model;

namespace BrareVan.FendaTo.ThreatProtectionApp.Models
{
    public class ThreatProtectionUserContext
    {
        public string Fingerprint { get; set; }
        public string SubscriptionOrders { get; set; }
        public ServiceDescriptor[] Services { get; set; }
    }
}
