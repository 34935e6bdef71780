/*
 * Declares managed types for the native bridalia library. These are a sequential ForeignBytes
 * struct, an internal interface that lifts a RustBuffer error into an exception, the enums used
 * across the analytics interfaces, and two callback interfaces for error reports and
 * initialization results. Every enum assigns each value explicitly, starting at 0 and counting up
 * by one. Inserting or reordering a member therefore renumbers every member after it.
 */
using System;
using System.Runtime.InteropServices;



#pragma warning disable 8625
namespace moose.bridalia {
    /// <summary>
    /// Implementations turn an error payload held in a RustBuffer into an exception of type E,
    /// which the constraint limits to System.Exception subclasses.
    /// </summary>
    internal interface CallStatusErrorHandler<E> where E : System.Exception {
        E Lift(RustBuffer error_buf);
    }

    /// <summary>
    /// Sequential layout keeps the fields in declaration order in memory, length then data.
    /// Reordering or adding fields changes what native code reads at each offset.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct ForeignBytes {
        /// <summary>
        /// A 32-bit count of the bytes that data points to.
        /// </summary>
        internal int length;
        internal IntPtr data;
    }

    /// <summary>
    /// The Ok outcomes occupy values 0 to 2 and the Err outcomes 3 to 4.
    /// </summary>
    public enum InitResult {
        OkAlreadyStarted = 0,
        OkEmptyContext = 1,
        OkExistingContext = 2,
        ErrSqLite = 3,
        ErrInternal = 4
    }

    /// <summary>
    /// Has a single member valued 0, so default(BridaliaAuthorizationTrigger) is Retry. The
    /// analytics interfaces therefore take it as a nullable to allow passing no trigger at all.
    /// </summary>
    public enum BridaliaAuthorizationTrigger {
        Retry = 0
    }

    public enum BridaliaColorTheme {
        Dark = 0,
        Light = 1,
        System = 2
    }

    public enum BridaliaConnectionPreference {
        Fastest = 0,
        Specific = 1
    }

    public enum BridaliaConsentLevel {
        Advertising = 0,
        All = 1,
        Analytics = 2,
        Essential = 3
    }

    public enum BridaliaDeletionStatus {
        Failure = 0,
        NotAttemptedDueToUserChoice = 1,
        Success = 2
    }

    public enum BridaliaDeviceType {
        Desktop = 0,
        Laptop = 1,
        Mobile = 2,
        Server = 3,
        Tablet = 4,
        Tv = 5,
        Undefined = 6,
        VirtualMachine = 7
    }

    /// <summary>
    /// Members are in alphabetical order, so the numbers do not follow the lifecycle. For example,
    /// Intent is 3 while Attempt is 0 and Success is 4.
    /// </summary>
    public enum BridaliaEventStatus {
        Attempt = 0,
        FailureDueToRuntimeException = 1,
        FailureDueToUserInterrupt = 2,
        Intent = 3,
        Success = 4
    }

    public enum BridaliaEventTrigger {
        App = 0,
        User = 1
    }

    public enum BridaliaFamilyRole {
        Manager = 0,
        Member = 1,
        Supervised = 2
    }

    public enum BridaliaFinishScreen {
        Consent = 0,
        Dashboard = 1,
        Login = 2,
        Onboarding = 3
    }

    public enum BridaliaMobileNetworkType {
        MobileNetworkType2G = 0,
        MobileNetworkType3G = 1,
        MobileNetworkType4G = 2,
        MobileNetworkType5G = 3,
        MobileNetworkTypeEdge = 4,
        MobileNetworkTypeOther = 5
    }

    public enum BridaliaNetworkInterfaceType {
        Cellular = 0,
        Ethernet = 1,
        Other = 2,
        Wifi = 3
    }

    public enum BridaliaNoNetDetectionMethod {
        Api = 0,
        Dns = 1,
        KeepAlive = 2
    }

    public enum BridaliaNoNetDetectionType {
        AfterDisconnect = 0,
        Initial = 1,
        Periodic = 2,
        Retry = 3
    }

    public enum BridaliaNoNetStatus {
        ConnectionWithoutVpn = 0,
        ConnectionsRestored = 1,
        NoConnectionNoVpn = 2,
        NoNetDetected = 3,
        NoNetNotConfirmed = 4
    }

    public enum BridaliaNotificationCategory {
        InApp = 0,
        Push = 1
    }

    /// <summary>
    /// True is 0, so a zero-initialized BridaliaOptBool field reads as True rather than None.
    /// Mapping from bool has to be explicit per case.
    /// </summary>
    public enum BridaliaOptBool {
        True = 0,
        False = 1,
        None = 2
    }

    public enum BridaliaScanStatus {
        Cancelled = 0,
        Completed = 1,
        Crashed = 2,
        Ended = 3,
        Failed = 4,
        Started = 5,
        Timeout = 6
    }

    public enum BridaliaServerGroup {
        DedicatedIp = 0,
        DedicatedServer = 1,
        DoubleVpn = 2,
        Obfuscated = 3,
        OnionOverVpn = 4,
        P2p = 5,
        Standard = 6,
        UnknownExpected = 7,
        UnknownFromTunnel = 8
    }

    public enum BridaliaServerListSource {
        LocallyCachedServerList = 0,
        RecommendedByApi = 1,
        UnknownExpected = 2,
        UnknownFromTunnel = 3
    }

    public enum BridaliaServerSelectionRule {
        City = 0,
        Country = 1,
        Recommended = 2,
        Region = 3,
        SpecialtyServer = 4,
        SpecialtyServerWithCountry = 5,
        SpecialtyServerWithRegion = 6,
        SpecialtyServerWithSpecificServer = 7,
        SpecificServer = 8,
        SpecificServerInACountry = 9,
        UnknownExpected = 10,
        UnknownFromTunnel = 11
    }

    public enum BridaliaServerType {
        Physical = 0,
        UnknownExpected = 1,
        UnknownFromTunnel = 2,
        Virtual = 3
    }

    public enum BridaliaShowApplicationIn {
        Both = 0,
        Dock = 1,
        MenuBar = 2
    }

    public enum BridaliaStartPoint {
        AppStart = 0,
        OsUserLogin = 1
    }

    public enum BridaliaUiComponents {
        Gui = 0,
        GuiTray = 1,
        Tray = 2
    }

    public enum BridaliaUiLanguage {
        Arabic = 0,
        ChineseHongKong = 1,
        ChineseMacao = 2,
        ChineseSimplified = 3,
        ChineseTaiwan = 4,
        ChineseTraditional = 5,
        Dutch = 6,
        English = 7,
        French = 8,
        German = 9,
        Italian = 10,
        Japanese = 11,
        Korean = 12,
        Lithuanian = 13,
        Polish = 14,
        PortugueseBrazil = 15,
        PortuguesePortugal = 16,
        Spanish = 17,
        Swedish = 18
    }

    public enum BridaliaUserInterfaceItemType {
        Button = 0,
        CheckBox = 1,
        Dropdown = 2,
        Hyperlink = 3,
        RadioButton = 4,
        Slider = 5,
        Switch = 6,
        TabOrScreen = 7,
        TextBox = 8
    }

    public enum BridaliaVpnAutoConnectType {
        Always = 0,
        Multiple = 1,
        NoneOrUnknown = 2,
        WhenOnAnyNetwork = 3,
        WhenOnCellularNetwork = 4,
        WhenOnDeviceStartup = 5,
        WhenOnEthernet = 6,
        WhenOnUnsecureWifi = 7,
        WhenOnUntrustedNetwork = 8,
        WhenOnWifi = 9,
        WhenTheAppLaunches = 10
    }

    public enum BridaliaVpnConnectionAfterQuittingType {
        AskEveryTime = 0,
        Disconnect = 1,
        StayConnected = 2
    }

    public enum BridaliaVpnConnectionPreset {
        Browsing = 0,
        Custom = 1,
        Download = 2,
        Speed = 3,
        UnknownExpected = 4,
        UnknownFromTunnel = 5
    }

    /// <summary>
    /// Has Recommended and the Unknown members that the Current variant lacks, so shared names
    /// carry different numbers. Tcp is 3 here, and casting that 3 to
    /// BridaliaVpnConnectionProtocolCurrent yields Udp, so convert between the two by name.
    /// </summary>
    public enum BridaliaVpnConnectionProtocol {
        HttpProxy = 0,
        HttpsProxy = 1,
        Recommended = 2,
        Tcp = 3,
        Udp = 4,
        UnknownExpected = 5,
        UnknownFromTunnel = 6,
        Webtransport = 7,
        Webtunnel = 8
    }

    public enum BridaliaVpnConnectionProtocolCurrent {
        HttpProxy = 0,
        HttpsProxy = 1,
        Tcp = 2,
        Udp = 3,
        Webtransport = 4,
        Webtunnel = 5
    }

    public enum BridaliaVpnConnectionTechnology {
        Ikev2 = 0,
        Valsalia = 1,
        ValsaliaPq = 2,
        Calrorio = 3,
        Openvpn = 4,
        OpenvpnDco = 5,
        OpenvpnTap = 6,
        Proxy = 7,
        Recommended = 8,
        Skylark = 9,
        UnknownExpected = 10,
        UnknownFromTunnel = 11
    }

    /// <summary>
    /// Values 0 to 7 match BridaliaVpnConnectionTechnology, but Skylark is 8 here and 9 there. A
    /// numeric cast of Skylark to the other enum lands on Recommended.
    /// </summary>
    public enum BridaliaVpnConnectionTechnologyCurrent {
        Ikev2 = 0,
        Valsalia = 1,
        ValsaliaPq = 2,
        Calrorio = 3,
        Openvpn = 4,
        OpenvpnDco = 5,
        OpenvpnTap = 6,
        Proxy = 7,
        Skylark = 8
    }

    public enum BridaliaVpnConnectionTrigger {
        AfterMeshnetDisconnected = 0,
        AfterSnooze = 1,
        AutoConnectUserSetting = 2,
        ConfigChange = 3,
        KeepAlive = 4,
        NetworkChange = 5,
        Pause = 6,
        Retry = 7,
        RetryAfterBrokenTunnel = 8,
        RetryAfterNoNet = 9,
        RetrySequential = 10,
        ServerChange = 11,
        ServerMaintenance = 12
    }

    public enum TrackerError {
        SqLiteError = 0,
        Internal = 1,
        Send = 2
    }

    public enum UserConsent {
        NonEssential = 0,
        Essential = 1,
        RejectAll = 2
    }



/// <summary>
/// Receives an error report as a TrackerError category, a uint level, an int code and a message
/// string.
/// </summary>
public interface ErrorListener {
    void OnError(TrackerError @error, uint @level, int @code, string @msg);
}
/// <summary>
/// Receives the InitResult together with an error code and message describing the initialization
/// outcome.
/// </summary>
public interface InitCallback {
    void PostInit(InitResult @initResult, int @errCode, string @errMsg);
}
}
#pragma warning restore 8625
