/*
 * MFA deep link kinds; MFAFinished is the only member and also the default.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Mfa
{
    public enum MFADeepLinkType
    {
        MFAFinished,
    }
}
