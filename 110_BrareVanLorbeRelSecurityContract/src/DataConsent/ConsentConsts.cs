/*
 * Registry path under which data consent is kept, plus the names of its consent and timestamp
 * values.
 */
namespace BrareVan.LorbeRel.Security.Contracts.DataConsent;

public static class ConsentConsts
{
    public const string V2RegistryPath = @"SOFTWARE\DraviRel\InstalledProducts\LorbeRel\DataConsentV2";
    public const string ConsentKey = "Consent";

    public const string TimestampKey = "Timestamp";
}
