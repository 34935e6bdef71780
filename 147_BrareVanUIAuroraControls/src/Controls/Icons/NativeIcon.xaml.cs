/*
 * Defines IconTypes, the set of icon identifiers, and gives every member after Custom a Size
 * attribute holding two integers. For square glyphs the pair mostly follows the name's size
 * suffix: Sm is 16, Md 24, Lg 32 and Xl 40, as in CloseSm with (16, 16) or BadgeAlertXl with (40,
 * 40). Several members break that pattern or are not square, so code that needs the numbers should
 * read the attribute rather than parse the name. No member is given an explicit value, so each
 * one's integer is its position, counting from Custom at zero.
 */
using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Controls.Icons;

/// <summary>
/// Member order sets the integers. Inserting or removing a member shifts every later value by one,
/// which changes the meaning of any integer already stored or compared. Appending after the last
/// member leaves existing values unchanged.
/// </summary>
public enum IconTypes
{
    /// <summary>
    /// Custom is zero, so default(IconTypes) and any unset field of this type read as Custom. It is
    /// the only member without a Size attribute, so a lookup of that attribute finds nothing here.
    /// </summary>
    Custom,

    [Size(16, 16)]
    CloseSm,

    [Size(16, 16)]
    InfoSm,

    [Size(16, 16)]
    ChevronRightSm,

    [Size(16, 16)]
    ChevronLeftSm,

    [Size(16, 16)]
    ChevronDownSm,

    [Size(16, 16)]
    ChevronUpSm,

    /// <summary>
    /// The left and right scroll bar arrows use (12, 16), while the up and down arrows below use
    /// (7, 4). The two axes have different pairs, so their numbers are not interchangeable.
    /// </summary>
    [Size(12, 16)]
    ScrollBarArrowLeft,

    [Size(12, 16)]
    ScrollBarArrowRight,

    [Size(7, 4)]
    ScrollBarArrowUp,

    [Size(7, 4)]
    ScrollBarArrowDown,

    [Size(12, 12)]
    SparklingBadgeSparkles,

    [Size(24, 24)]
    AlertTriangleMd,

    /// <summary>
    /// The three window glyphs carry different pairs: Minimize (1, 10), Maximize (10, 10) and
    /// Restore (16, 16). Laying them out with one shared size would not match their attributes.
    /// </summary>
    [Size(1, 10)]
    Minimize,

    [Size(10, 10)]
    Maximize,

    [Size(16, 16)]
    Restore,

    [Size(24, 24)]
    ChevronLeftMd,

    [Size(24, 24)]
    ProfileOutlinedMd,

    [Size(24, 24)]
    ProfileOutlinedRedBubbleMd,

    [Size(24, 24)]
    ProfileFilledMd,

    [Size(24, 24)]
    ProfileFilledRedBubbleMd,

    [Size(24, 24)]
    NotificationsOutlinedMd,

    [Size(24, 24)]
    NotificationsFilledMd,

    [Size(24, 24)]
    NotificationsOutlinedRedBubbleMd,

    [Size(24, 24)]
    InfoMd,

    /// <summary>
    /// Families list their sizes in no single order. Here Lg comes before Md and Sm, while the
    /// ServerGroup families further down run Sm, Md, Lg. A size variant therefore cannot be found
    /// by adding a fixed offset to another member's value.
    /// </summary>
    [Size(32, 32)]
    CheckmarkLg,

    [Size(24, 24)]
    CheckmarkMd,

    [Size(16, 16)]
    CheckmarkSm,

    [Size(24, 24)]
    HalfFilledCircleMd,

    /// <summary>
    /// Suffixes are relative, not fixed numbers: DotSm is (8, 8) and DotXs is (6, 6), while most
    /// other Sm members are (16, 16).
    /// </summary>
    [Size(8, 8)]
    DotSm,

    [Size(6, 6)]
    DotXs,

    /// <summary>
    /// The logo member here has no size suffix and a non-square pair, (8, 13).
    /// </summary>
    [Size(8, 13)]
    QuarinorAiLogo,

    [Size(16, 16)]
    SearchSm,

    [Size(24, 24)]
    DedicatedIp,

    /// <summary>
    /// Lg does not always mean (32, 32); DarkWebMonitorProLg carries (20, 36).
    /// </summary>
    [Size(20, 36)]
    DarkWebMonitorProLg,

    [Size(32, 32)]
    GlobeWithSearchLg,

    [Size(32, 32)]
    DedicatedIpLg,

    [Size(24, 24)]
    DedicatedIpMd,

    [Size(16, 16)]
    DedicatedIpSm,

    [Size(24, 24)]
    PauseMd,

    [Size(24, 24)]
    SettingsMd,

    [Size(24, 24)]
    MaliciousWebsiteBlockerMd,

    [Size(16, 16)]
    CheckboxCheckSm,

    [Size(16, 16)]
    CheckboxMinusSm,

    [Size(24, 24)]
    NavigationCloudFilledMd,

    [Size(24, 24)]
    NavigationCloudMd,

    [Size(24, 24)]
    NavigationDarkWebMonitorFilledMd,

    [Size(24, 24)]
    NavigationDarkWebMonitorMd,

    [Size(24, 24)]
    NavigationGlobeFilledMd,

    [Size(24, 24)]
    NavigationGlobeMd,

    [Size(24, 24)]
    NavigationHelpFilledMd,

    [Size(24, 24)]
    NavigationHelpMd,

    [Size(24, 24)]
    NavigationMeshnetFilledMd,

    [Size(24, 24)]
    NavigationMeshnetMd,

    [Size(24, 24)]
    NavigationProductHubFilledMd,

    [Size(24, 24)]
    NavigationProductHubMd,

    [Size(24, 24)]
    NavigationProductHubNotificationMd,

    [Size(24, 24)]
    NavigationShareFilesFilledMd,

    [Size(24, 24)]
    NavigationShareFilesMd,

    [Size(24, 24)]
    NavigationThreatProtectionFilledMd,

    [Size(24, 24)]
    NavigationThreatProtectionMd,

    [Size(24, 24)]
    SortMd,

    [Size(24, 24)]
    QuickConnectMd,

    [Size(24, 24)]
    CityLocationMd,

    [Size(16, 16)]
    CityLocationSm,

    [Size(32, 32)]
    MeshnetLg,

    [Size(24, 24)]
    MeshnetMd,

    [Size(16, 16)]
    MeshnetSm,

    [Size(24, 24)]
    SpecialtyServersMd,

    [Size(16, 16)]
    SpecialtyServersSm,

    [Size(24, 24)]
    DevicesMd,

    [Size(32, 32)]
    PhoneAndroidLg,

    [Size(24, 24)]
    PhoneAndroidMd,

    [Size(16, 16)]
    PhoneAndroidSm,

    [Size(32, 32)]
    PhoneAppleLg,

    [Size(24, 24)]
    PhoneAppleMd,

    [Size(16, 16)]
    PhoneAppleSm,

    [Size(32, 32)]
    LaptopWindowsLg,

    [Size(24, 24)]
    LaptopWindowsMd,

    [Size(16, 16)]
    LaptopWindowsSm,

    [Size(32, 32)]
    LaptopAppleLg,

    [Size(24, 24)]
    LaptopAppleMd,

    [Size(16, 16)]
    LaptopAppleSm,

    [Size(32, 32)]
    LaptopLinuxLg,

    [Size(24, 24)]
    LaptopLinuxMd,

    [Size(16, 16)]
    LaptopLinuxSm,

    [Size(24, 24)]
    TVMd,

    [Size(16, 16)]
    DevicesSm,

    [Size(16, 16)]
    TVSm,

    [Size(32, 32)]
    ArchiveLg,

    [Size(24, 24)]
    ArchiveMd,

    [Size(16, 16)]
    ArchiveSm,

    [Size(32, 32)]
    MoviesLg,

    [Size(24, 24)]
    MoviesMd,

    [Size(16, 16)]
    MoviesSm,

    [Size(32, 32)]
    ImagesLg,

    [Size(24, 24)]
    ImagesMd,

    [Size(16, 16)]
    ImagesSm,

    [Size(32, 32)]
    DocumentsLg,

    [Size(24, 24)]
    DocumentsMd,

    [Size(16, 16)]
    DocumentsSm,

    [Size(32, 32)]
    MusicLg,

    [Size(24, 24)]
    MusicMd,

    [Size(16, 16)]
    MusicSm,

    [Size(32, 32)]
    UnknownLg,

    [Size(24, 24)]
    UnknownMd,

    [Size(16, 16)]
    UnknownSm,

    [Size(32, 32)]
    ProgramLg,

    [Size(24, 24)]
    ProgramMd,

    [Size(16, 16)]
    ProgramSm,

    [Size(32, 32)]
    BadgeCriticalLg,

    /// <summary>
    /// BadgeAlertXl is the first member with (40, 40), and the Xl logo members further down use the
    /// same pair.
    /// </summary>
    [Size(40, 40)]
    BadgeAlertXl,

    [Size(32, 32)]
    BadgeAlertLg,

    [Size(24, 24)]
    BadgeAlertMd,

    [Size(32, 32)]
    BadgeSuccessLg,

    [Size(32, 32)]
    BadgeInfoLg,

    [Size(32, 32)]
    BadgeWarningLg,

    [Size(32, 32)]
    BadgeCriticalNeutralLg,

    [Size(32, 32)]
    BadgeSuccessNeutralLg,

    [Size(32, 32)]
    BadgeWarningNeutralLg,

    [Size(32, 32)]
    BadgeInfoNeutralLg,

    [Size(32, 32)]
    SystemMoreLg,

    [Size(24, 24)]
    SystemMoreMd,

    [Size(16, 16)]
    SystemMoreSm,

    [Size(32, 32)]
    SystemLockLg,

    [Size(24, 24)]
    SystemLockMd,

    [Size(16, 16)]
    SystemLockSm,

    [Size(24, 24)]
    DedicatedServerFilledMd,

    [Size(32, 32)]
    DedicatedServerLg,

    [Size(24, 24)]
    DedicatedServerMd,

    [Size(16, 16)]
    DedicatedServerSm,

    [Size(32, 32)]
    ThreatProtectionAntiMalwareLg,

    [Size(24, 24)]
    ThreatProtectionAntiMalwareMd,

    [Size(16, 16)]
    ThreatProtectionAntiMalwareSm,

    [Size(32, 32)]
    ThreatProtectionAdvancedBrowsingProtectionLg,

    [Size(24, 24)]
    ThreatProtectionAdvancedBrowsingProtectionMd,

    [Size(16, 16)]
    ThreatProtectionAdvancedBrowsingProtectionSm,

    [Size(32, 32)]
    ThreatProtectionAdAndTrackerBlockerLg,

    [Size(24, 24)]
    ThreatProtectionAdAndTrackerBlockerMd,

    [Size(16, 16)]
    ThreatProtectionAdAndTrackerBlockerSm,

    [Size(32, 32)]
    DeleteLg,

    [Size(24, 24)]
    DeleteMd,

    [Size(16, 16)]
    DeleteSm,

    [Size(16, 16)]
    ExpandSm,

    [Size(16, 16)]
    CollapseSm,

    [Size(32, 32)]
    MinusLg,

    [Size(24, 24)]
    MinusMd,

    [Size(16, 16)]
    MinusSm,

    [Size(32, 32)]
    PlusLg,

    [Size(24, 24)]
    PlusMd,

    [Size(16, 16)]
    PlusSm,

    [Size(32, 32)]
    TopBarChevronLeftLg,

    [Size(24, 24)]
    TopBarChevronLeftMd,

    [Size(16, 16)]
    TopBarChevronLeftSm,

    [Size(32, 32)]
    BankAccountLg,

    [Size(24, 24)]
    BankAccountMd,

    [Size(16, 16)]
    BankAccountSm,

    [Size(32, 32)]
    BankAccountRedBubbleLg,

    [Size(24, 24)]
    BankAccountRedBubbleMd,

    [Size(16, 16)]
    BankAccountRedBubbleSm,

    [Size(32, 32)]
    UpgradeIconLg,

    [Size(24, 24)]
    UpgradeIconMd,

    [Size(16, 16)]
    UpgradeIconSm,

    [Size(32, 32)]
    ShutDownLg,

    [Size(24, 24)]
    ShutDownMd,

    [Size(16, 16)]
    ShutDownSm,

    [Size(32, 32)]
    LiveProtectionLg,

    [Size(24, 24)]
    LiveProtectionMd,

    [Size(16, 16)]
    LiveProtectionSm,

    [Size(32, 32)]
    ScamCheckerLg,

    [Size(24, 24)]
    ScamCheckerMd,

    [Size(16, 16)]
    ScamCheckerSm,

    [Size(16, 16)]
    ServerGroupP2PSm,

    [Size(24, 24)]
    ServerGroupP2PMd,

    [Size(32, 32)]
    ServerGroupP2PLg,

    [Size(16, 16)]
    ServerGroupOnionSm,

    [Size(24, 24)]
    ServerGroupOnionMd,

    [Size(32, 32)]
    ServerGroupOnionLg,

    [Size(16, 16)]
    ServerGroupObfuscatedSm,

    [Size(24, 24)]
    ServerGroupObfuscatedMd,

    [Size(32, 32)]
    ServerGroupObfuscatedLg,

    [Size(16, 16)]
    ServerGroupDoubleVpnSm,

    [Size(24, 24)]
    ServerGroupDoubleVpnMd,

    [Size(32, 32)]
    ServerGroupDoubleVpnLg,

    [Size(16, 16)]
    ServerGroupStandardVpnSm,

    [Size(24, 24)]
    ServerGroupStandardVpnMd,

    [Size(32, 32)]
    ServerGroupStandardVpnLg,

    /// <summary>
    /// These bubble variants come only in Lg and Md, so there is no Sm counterpart to switch to.
    /// </summary>
    [Size(32, 32)]
    NavigationDarkWebMonitorRedBubbleLg,

    [Size(24, 24)]
    NavigationDarkWebMonitorRedBubbleMd,

    [Size(32, 32)]
    NavigationDarkWebMonitorFilledRedBubbleLg,

    [Size(24, 24)]
    NavigationDarkWebMonitorFilledRedBubbleMd,

    [Size(32, 32)]
    NavigationDarkWebMonitorGreenBubbleLg,

    [Size(24, 24)]
    NavigationDarkWebMonitorGreenBubbleMd,

    [Size(32, 32)]
    NavigationDarkWebMonitorFilledGreenBubbleLg,

    [Size(24, 24)]
    NavigationDarkWebMonitorFilledGreenBubbleMd,

    [Size(40, 40)]
    RalreRaLogoXl,

    [Size(40, 40)]
    MeldetraLogoXl,

    [Size(40, 40)]
    CoveronLogoXl,

    [Size(24, 24)]
    EmailMd,

    [Size(24, 24)]
    FacebookMd,

    [Size(24, 24)]
    MessengerMd,

    [Size(24, 24)]
    WhatsappMd,

    [Size(24, 24)]
    XMd,

    [Size(16, 16)]
    CopySm,

    [Size(24, 24)]
    CopyMd,

    [Size(32, 32)]
    CopyLg,

    [Size(16, 16)]
    DigitalFootprintSm,

    [Size(24, 24)]
    DigitalFootprintMd,

    [Size(32, 32)]
    DigitalFootprintLg,

    [Size(32, 32)]
    SystemScanFolderLg,

    [Size(16, 16)]
    ConnectionSettingsSm,

    [Size(24, 24)]
    ConnectionSettingsMd,

    [Size(32, 32)]
    ConnectionSettingsLg,

    [Size(24, 24)]
    RemoteAccessVpnMd,

    [Size(24, 24)]
    DataPrivacyMd,

    [Size(24, 24)]
    LocationSpoofingMd,

    [Size(24, 24)]
    WifiMd,

    [Size(24, 24)]
    KillSwitchMd,

    // Default main-zone tab icon (154 DefaultIconState); no glyph of its own yet.
    [Size(24, 24)]
    VpnConnected,

    [Size(24, 24)]
    VpnDisconnected,

    // Dashboard tab icons (049); no glyphs of their own yet.
    [Size(24, 24)]
    DashboardIconActive,

    [Size(24, 24)]
    DashboardInactive,

    // Monitor (116) and Dark Web Monitor (119) tab icons; no glyphs of their own yet.
    [Size(24, 24)]
    Sonar,

    [Size(24, 24)]
    SonarOff,

    /// <summary>
    /// From this member to the end, no name has an Sm, Md or Lg suffix, and each carries (24, 24).
    /// </summary>
    [Size(24, 24)]
    IconLorberel,

    [Size(24, 24)]
    IconLorberelOutline,

    [Size(24, 24)]
    Shield24,

    [Size(24, 24)]
    Shield24Outline,

    [Size(24, 24)]
    Alert24,

    /// <summary>
    /// Alert24Outline ends the list without a trailing comma, so appending a member means adding
    /// one here.
    /// </summary>
    [Size(24, 24)]
    Alert24Outline
}
