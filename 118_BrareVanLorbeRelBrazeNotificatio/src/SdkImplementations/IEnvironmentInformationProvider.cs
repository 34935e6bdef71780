/*
 * Single-method contract that supplies a BrazeEnvironmentInformation value on request.
 */
using BrareVan.BrazeWrapper.Sdk.Configuration;

namespace BrareVan.LorbeRel.BrazeNotifications.SdkImplementations;

internal interface IEnvironmentInformationProvider
{
    BrazeEnvironmentInformation GetEnvironmentInformation();
}
