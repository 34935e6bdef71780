namespace LorbeRel.Core.Common;

/// <summary>
/// Fixed names and defaults shared by the client and the service.
/// </summary>
public static class Consts
{
    public const string TapAdapterDescription = "TAP-LorbeRel Windows Adapter V9";
    public const string DcoAdapterName = "LorbeRel DCO";
    public const string DcoAdapterDescription = "LorbeRel Data Channel Offload";
    public const string ValsaliaAdapterName = "LorbeRel ValsaLia";
    public const string CalroRioAdapterName = "LorbeRel CalroRio";
    public const string CalroRioAdapterDescription = "LorbeRel CalroRio Tunnel";

    /// <summary>First Windows build (Windows 11 21H2) on which the OpenVPN data channel offload driver is used.</summary>
    public const int DcoMinSupportedWindowsBuild = 22000;

    public const string DefaultValsaliaAdapterPrivateKey = "";
    public const string ValsaliaDeinitializedError = "ValsaLia library is deinitialized.";
    public const string UnknownWinDivertRemoveMessage = "Failed to remove the packet divert driver for an unknown reason.";

    public const string DeepLinkProtocol = "lorberel://";
    public const string NotificationCenterProtocolAction = "lorberel-notification-center";
    public const string LorbeRelNotificationCenter = "LorbeRelNotificationCenter";
    public const string DeeplinkActionOpenUrl = "open_url";
    public const string DeeplinkActionOpenTrustedUrl = "open_trusted_url";
    public const string DeeplinkOpenDeeplink = "open_deeplink";

    /// <summary>Tls12 | Tls13 as <see cref="System.Security.Authentication.SslProtocols"/> values.</summary>
    public const int DefaultSecurityProtocol = 3072 | 12288;

    /// <summary>Not set in this build; the share links then carry no app id.</summary>
    public const string FacebookAppId = "";

    public static readonly string[] DefaultBlockedDomains = [];
    public static readonly string[] KnownDateFormats = ["yyyy-MM-dd", "dd/MM/yyyy", "MM/dd/yyyy", "dd.MM.yyyy", "yyyy/MM/dd"];
    public static readonly string[] KnownTimeFormats = ["HH:mm:ss", "HH:mm", "h:mm:ss tt", "h:mm tt"];
    public static readonly Tuple<string, string>[] KnownMiddayDesignators = [Tuple.Create("AM", "PM")];
}
