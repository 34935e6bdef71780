/*
 * Fallback availability state that always reports available; the value never changes, so nothing
 * here raises PropertyChanged.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Monitor.Zone.ViewModels.DefaultStates
{
    internal class DefaultAvailability : IAvailabilityState
    {
        public static readonly DefaultAvailability Instance = new DefaultAvailability();

        public bool IsAvailable => true;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
