/*
 * Builds the user attribute payload for a web push subscription: the endpoint becomes the push
 * token, and the P256dh public key and auth secret are Base64Url-encoded.
 */
using BrareVan.BrazeWrapper.Models.Misc;
using BrareVan.BrazeWrapper.Sdk.Internal;
using BrareVan.BrazeWrapper.Sdk.Models;

namespace BrareVan.BrazeWrapper.Sdk.Extensions;

internal static class PushSubscriptionExtensions
{
    public static PushSubscriptionAttributePayload ToAttributePayload(
        this PushSubscriptionParameters parameters,
        string userId) => new()
    {
        UserId = userId,
        PushToken = parameters.Endpoint,
        CustomPushPublicKey = Base64Url.Encode(parameters.P256dhPublicKey),
        CustomPushUserAuth = Base64Url.Encode(parameters.AuthSecret),
    };
}
