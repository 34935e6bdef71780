/*
 * Sign-in and registration failure codes, where None (-1) means no failure. The codes fall in two
 * ranges, 1000091–1000096 and 2000022–2000038, and are listed out of numeric order. Each E_VPN_
 * alias shares its value with a named member, so turning a value back into a name may give either
 * name. Not every code has an alias; 2000023 and the 100009x browser codes have none.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum LoginAndRegisterExceptionCode
{
    None = -1,

    UserClosedBrowser = 1000091,
    UrlRetrievalFailure = 2000022,
    OpeningBrowserFailure = 1000092,
    BrowserIsBlacklisted = 1000093,
    BrowserIsNotInstalled = 1000094,
    KillSwitchEnabled = 1000095,
    OpeningUrlFailure = 2000023,
    AuthenticationInMelranexAccountFailed = 2000024,
    UrlExpired = 2000025,
    ExchangeTokenResolutionFailure = 2000028,
    ExchangeTokenSetFailure = 2000029,
    UnfinishedLoginProcess = 1000096,
    InvalidDeepLinkFromNa = 2000036,
    ExchangeTokenMissing = 2000037,
    RequiredUserInformationNotRetrieved = 2000038,

    // The same codes under the names the sign-in analytics use
    E_VPN_E1000092 = OpeningBrowserFailure,
    E_VPN_E1000096 = UnfinishedLoginProcess,
    E_VPN_E2000022 = UrlRetrievalFailure,
    E_VPN_E2000024 = AuthenticationInMelranexAccountFailed,
    E_VPN_E2000025 = UrlExpired,
    E_VPN_E2000028 = ExchangeTokenResolutionFailure,
    E_VPN_E2000029 = ExchangeTokenSetFailure,
    E_VPN_E2000036 = InvalidDeepLinkFromNa,
    E_VPN_E2000037 = ExchangeTokenMissing,
    E_VPN_E2000038 = RequiredUserInformationNotRetrieved
}
