/*
 * Holds per-user data: an optional array of dependency-injection service descriptors and two
 * strings that start empty.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.FendaTo.Core.Models;

namespace BrareVan.FendaTo.BridaLia.Models
{
    public class BridaLiaUserContext
    {
        /// <summary>
        /// Stays null until assigned, unlike the strings below.
        /// </summary>
        public ServiceDescriptor[]? Services { get; set; }

        public string Fingerprint { get; set; } = string.Empty;

        public string SubscriptionOrders { get; set; } = string.Empty;
    }
}
