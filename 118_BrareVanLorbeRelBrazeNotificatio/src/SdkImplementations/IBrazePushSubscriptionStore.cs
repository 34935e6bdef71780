/*
 * Saves, reads and clears one PushListenerState. Get may return null when nothing is stored.
 */
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

internal interface IBrazePushSubscriptionStore
{
    void Save(PushListenerState state);

    PushListenerState? Get();

    void Clear();
}
