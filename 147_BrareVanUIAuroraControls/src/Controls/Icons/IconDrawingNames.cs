namespace BrareVan.UI.Aurora.Controls.Controls.Icons
{
    /// <summary>
    /// Provides constant names for icon image drawings and their associated resources.
    /// </summary>
    public static class IconDrawingNames
    {
        /// <summary>
        /// The postfix used for image drawing resource names.
        /// </summary>
        internal const string ImageDrawingPostfix = "ImageDrawing";
        /// <summary>
        /// The resource name for the foreground brush used in image drawings.
        /// </summary>
        public const string ImageDrawingForegroundBrush = "ImageDrawingForegroundBrush";
        /// <summary>
        /// The resource name for the state brush used to indicate status (success, error, warning) in image drawings.
        /// </summary>
        public const string ImageDrawingStateBrush = "ImageDrawingStateBrush"; // Info, Success, Error, Warning
        /// <summary>
        /// Close icon (small size).
        /// </summary>
        public const string CloseSm = $"CloseSm{ImageDrawingPostfix}";
        /// <summary>
        /// Chevron right icon (small size).
        /// </summary>
        public const string ChevronRightSm = $"ChevronRightSm{ImageDrawingPostfix}";
        /// <summary>
        /// Chevron left icon (small size).
        /// </summary>
        public const string ChevronLeftSm = $"ChevronLeftSm{ImageDrawingPostfix}";
        /// <summary>
        /// Chevron down icon (small size).
        /// </summary>
        public const string ChevronDownSm = $"ChevronDownSm{ImageDrawingPostfix}";
        /// <summary>
        /// Chevron up icon (small size).
        /// </summary>
        public const string ChevronUpSm = $"ChevronUpSm{ImageDrawingPostfix}";
        /// <summary>
        /// Scrollbar arrow left icon.
        /// </summary>
        public const string ScrollBarArrowLeft = $"ScrollBarArrowLeft{ImageDrawingPostfix}";
        /// <summary>
        /// Scrollbar arrow right icon.
        /// </summary>
        public const string ScrollBarArrowRight = $"ScrollBarArrowRight{ImageDrawingPostfix}";
        /// <summary>
        /// Scrollbar arrow up icon.
        /// </summary>
        public const string ScrollBarArrowUp = $"ScrollBarArrowUp{ImageDrawingPostfix}";
        /// <summary>
        /// Scrollbar arrow down icon.
        /// </summary>
        public const string ScrollBarArrowDown = $"ScrollBarArrowDown{ImageDrawingPostfix}";

        /// <summary>
        /// Alert triangle icon (medium size).
        /// </summary>
        public const string AlertTriangleMd = $"AlertTriangleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Sparkling badge sparkles icon.
        /// </summary>
        public const string SparklingBadgeSparkles = $"SparklingBadgeSparkles{ImageDrawingPostfix}";

        /// <summary>
        /// Maximize window icon.
        /// </summary>
        public const string Maximize = $"Maximize{ImageDrawingPostfix}";
        /// <summary>
        /// Minimize window icon.
        /// </summary>
        public const string Minimize = $"Minimize{ImageDrawingPostfix}";
        /// <summary>
        /// Restore window icon.
        /// </summary>
        public const string Restore = $"Restore{ImageDrawingPostfix}";

        /// <summary>
        /// Chevron left icon (medium size).
        /// </summary>
        public const string ChevronLeftMd = $"ChevronLeftMd{ImageDrawingPostfix}";

        /// <summary>
        /// Profile icon (outlined, medium size).
        /// </summary>
        public const string ProfileOutlinedMd = $"ProfileOutlinedMd{ImageDrawingPostfix}";
        /// <summary>
        /// Profile icon (outlined, red bubble, medium size).
        /// </summary>
        public const string ProfileOutlinedRedBubbleMd = $"ProfileOutlinedRedBubbleMd{ImageDrawingPostfix}";
        /// <summary>
        /// Profile icon (filled, medium size).
        /// </summary>
        public const string ProfileFilledMd = $"ProfileFilledMd{ImageDrawingPostfix}";
        /// <summary>
        /// Profile icon (filled, red bubble, medium size).
        /// </summary>
        public const string ProfileFilledRedBubbleMd = $"ProfileFilledRedBubbleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Notications icon (outlined, medium size).
        /// </summary>
        public const string NotificationsOutlinedMd = $"NotificationsOutlinedMd{ImageDrawingPostfix}";
        /// <summary>
        /// Notications icon (filled, medium size).
        /// </summary>
        public const string NotificationsFilledMd = $"NotificationsFilledMd{ImageDrawingPostfix}";
        /// <summary>
        /// Notifications icon (outlined, red bubble, medium size).
        /// </summary>
        public const string NotificationsOutlinedRedBubbleMd = $"NotificationsOutlinedRedBubbleMd{ImageDrawingPostfix}";

        /// <summary>
        /// The Quarinor AI logo icon.
        /// </summary>
        public const string QuarinorAiLogo = $"QuarinorAiLogo{ImageDrawingPostfix}";

        /// <summary>
        /// Search icon (small size).
        /// </summary>
        public const string SearchSm = $"SearchSm{ImageDrawingPostfix}";

        /// <summary>
        /// Half-filled circle icon (medium size).
        /// </summary>
        public const string HalfFilledCircleMd = $"HalfFilledCircleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dot icon (small size).
        /// </summary>
        public const string DotSm = $"DotSm{ImageDrawingPostfix}";

        /// <summary>
        /// Dot icon (extra small size).
        /// </summary>
        public const string DotXs = $"DotXs{ImageDrawingPostfix}";

        /// <summary>
        /// Info circle icon (medium size).
        /// </summary>
        public const string InfoMd = $"InfoMd{ImageDrawingPostfix}";
        /// <summary>
        /// Info circle icon (small size).
        /// </summary>
        public const string InfoSm = $"InfoSm{ImageDrawingPostfix}";

        /// <summary>
        /// Checkmark icon (large size).
        /// </summary>
        public const string CheckmarkLg = $"CheckmarkLg{ImageDrawingPostfix}";

        /// <summary>
        /// Checkmark icon (medium size).
        /// </summary>
        public const string CheckmarkMd = $"CheckmarkMd{ImageDrawingPostfix}";

        /// <summary>
        /// Checkmark icon (small size).
        /// </summary>
        public const string CheckmarkSm = $"CheckmarkSm{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated IP icon.
        /// </summary>
        public const string DedicatedIp = $"DedicatedIp{ImageDrawingPostfix}";

        /// <summary>
        /// Dark web monitor pro icon (large size).
        /// </summary>
        public const string DarkWebMonitorProLg = $"DarkWebMonitorProLg{ImageDrawingPostfix}";

        /// <summary>
        /// Globe with search icon (large size).
        /// </summary>
        public const string GlobeWithSearchLg = $"GlobeWithSearchLg{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated IP icon (large size).
        /// </summary>
        public const string DedicatedIpLg = $"DedicatedIpLg{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated IP icon (medium size).
        /// </summary>
        public const string DedicatedIpMd = $"DedicatedIpMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated IP icon (small size).
        /// </summary>
        public const string DedicatedIpSm = $"DedicatedIpSm{ImageDrawingPostfix}";

        /// <summary>
        /// Pause icon (medium size).
        /// </summary>
        public const string PauseMd = $"PauseMd{ImageDrawingPostfix}";

        /// <summary>
        /// Settings icon (medium size).
        /// </summary>
        public const string SettingsMd = $"SettingsMd{ImageDrawingPostfix}";

        /// <summary>
        /// Malicious Website Blocker icon (medium size).
        /// </summary>
        public const string MaliciousWebsiteBlockerMd = $"MaliciousWebsiteBlockerMd{ImageDrawingPostfix}";

        /// <summary>
        /// Checkbox check icon (small size).
        /// </summary>
        public const string CheckboxCheckSm = $"CheckboxCheckSm{ImageDrawingPostfix}";

        /// <summary>
        /// Checkbox minus icon (small size).
        /// </summary>
        public const string CheckboxMinusSm = $"CheckboxMinusSm{ImageDrawingPostfix}";

        /// <summary>
        /// Cloud icon (outlined, medium size).
        /// </summary>
        public const string NavigationCloudMd = $"NavigationCloudMd{ImageDrawingPostfix}";
        /// <summary>
        /// Cloud icon (filled, medium size).
        /// </summary>
        public const string NavigationCloudFilledMd = $"NavigationCloudFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dark web monitor icon (outlined, medium size).
        /// </summary>
        public const string NavigationDarkWebMonitorMd = $"NavigationDarkWebMonitorMd{ImageDrawingPostfix}";
        /// <summary>
        /// Dark web monitor icon (filled, medium size).
        /// </summary>
        public const string NavigationDarkWebMonitorFilledMd = $"NavigationDarkWebMonitorFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Globe icon (outlined, medium size).
        /// </summary>
        public const string NavigationGlobeMd = $"NavigationGlobeMd{ImageDrawingPostfix}";
        /// <summary>
        /// Globe icon (filled, medium size).
        /// </summary>
        public const string NavigationGlobeFilledMd = $"NavigationGlobeFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Help icon (outlined, medium size).
        /// </summary>
        public const string NavigationHelpMd = $"NavigationHelpMd{ImageDrawingPostfix}";
        /// <summary>
        /// Help icon (filled, medium size).
        /// </summary>
        public const string NavigationHelpFilledMd = $"NavigationHelpFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Meshnet icon (outlined, medium size).
        /// </summary>
        public const string NavigationMeshnetMd = $"NavigationMeshnetMd{ImageDrawingPostfix}";
        /// <summary>
        /// Meshnet icon (filled, medium size).
        /// </summary>
        public const string NavigationMeshnetFilledMd = $"NavigationMeshnetFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Product hub icon (outlined, medium size).
        /// </summary>
        public const string NavigationProductHubMd = $"NavigationProductHubMd{ImageDrawingPostfix}";
        /// <summary>
        /// Product hub icon (outlined, medium size) with notification.
        /// </summary>
        public const string NavigationProductHubNotificationMd = $"NavigationProductHubNotificationMd{ImageDrawingPostfix}";
        /// <summary>
        /// Product hub icon (filled, medium size).
        /// </summary>
        public const string NavigationProductHubFilledMd = $"NavigationProductHubFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Share files icon (outlined, medium size).
        /// </summary>
        public const string NavigationShareFilesMd = $"NavigationShareFilesMd{ImageDrawingPostfix}";
        /// <summary>
        /// Share files icon (filled, medium size).
        /// </summary>
        public const string NavigationShareFilesFilledMd = $"NavigationShareFilesFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Threat protection icon (outlined, medium size).
        /// </summary>
        public const string NavigationThreatProtectionMd = $"NavigationThreatProtectionMd{ImageDrawingPostfix}";
        /// <summary>
        /// Threat protection icon (filled, medium size).
        /// </summary>
        public const string NavigationThreatProtectionFilledMd = $"NavigationThreatProtectionFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Sort icon (medium size).
        /// </summary>
        public const string SortMd = $"SortMd{ImageDrawingPostfix}";

        /// <summary>
        /// Quick connect icon (medium size).
        /// </summary>
        public const string QuickConnectMd = $"QuickConnectMd{ImageDrawingPostfix}";

        /// <summary>
        /// City location icon (medium size).
        /// </summary>
        public const string CityLocationMd = $"CityLocationMd{ImageDrawingPostfix}";
        /// <summary>
        /// City location icon (small size).
        /// </summary>
        public const string CityLocationSm = $"CityLocationSm{ImageDrawingPostfix}";

        /// <summary>
        /// Meshnet icon (large size).
        /// </summary>
        public const string MeshnetLg = $"MeshnetLg{ImageDrawingPostfix}";
        /// <summary>
        /// Meshnet icon (medium size).
        /// </summary>
        public const string MeshnetMd = $"MeshnetMd{ImageDrawingPostfix}";
        /// <summary>
        /// Meshnet icon (small size).
        /// </summary>
        public const string MeshnetSm = $"MeshnetSm{ImageDrawingPostfix}";

        /// <summary>
        /// Specialty servers icon (medium size).
        /// </summary>
        public const string SpecialtyServersMd = $"SpecialtyServersMd{ImageDrawingPostfix}";
        /// <summary>
        /// Specialty servers icon (small size).
        /// </summary>
        public const string SpecialtyServersSm = $"SpecialtyServersSm{ImageDrawingPostfix}";

        /// <summary>
        /// Devices icon (medium size).
        /// </summary>
        public const string DevicesMd = $"DevicesMd{ImageDrawingPostfix}";
        /// <summary>
        /// Devices icon (small size).
        /// </summary>
        public const string DevicesSm = $"DevicesSm{ImageDrawingPostfix}";

        /// <summary>
        /// Phone Android icon (large size).
        /// </summary>
        public const string PhoneAndroidLg = $"PhoneAndroidLg{ImageDrawingPostfix}";
        /// <summary>
        /// Android icon (medium size).
        /// </summary>
        public const string PhoneAndroidMd = $"PhoneAndroidMd{ImageDrawingPostfix}";
        /// <summary>
        /// Android icon (small size).
        /// </summary>
        public const string PhoneAndroidSm = $"PhoneAndroidSm{ImageDrawingPostfix}";

        /// <summary>
        /// Phone Apple icon (large size).
        /// </summary>
        public const string PhoneAppleLg = $"PhoneAppleLg{ImageDrawingPostfix}";

        /// <summary>
        /// Apple icon (medium size).
        /// </summary>
        public const string PhoneAppleMd = $"PhoneAppleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Apple icon (small size).
        /// </summary>
        public const string PhoneAppleSm = $"PhoneAppleSm{ImageDrawingPostfix}";

        /// <summary>
        /// Laptop Windows icon (large size).
        /// </summary>
        public const string LaptopWindowsLg = $"LaptopWindowsLg{ImageDrawingPostfix}";
        /// <summary>
        /// Windows icon (medium size).
        /// </summary>
        public const string LaptopWindowsMd = $"LaptopWindowsMd{ImageDrawingPostfix}";
        /// <summary>
        /// Windows icon (small size).
        /// </summary>
        public const string LaptopWindowsSm = $"LaptopWindowsSm{ImageDrawingPostfix}";

        /// <summary>
        /// Laptop Apple icon (large size).
        /// </summary>
        public const string LaptopAppleLg = $"LaptopAppleLg{ImageDrawingPostfix}";

        /// <summary>
        /// Apple icon (medium size).
        /// </summary>
        public const string LaptopAppleMd = $"LaptopAppleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Apple icon (small size).
        /// </summary>
        public const string LaptopAppleSm = $"LaptopAppleSm{ImageDrawingPostfix}";

        /// <summary>
        /// Laptop Linux icon (large size).
        /// </summary>
        public const string LaptopLinuxLg = $"LaptopLinuxLg{ImageDrawingPostfix}";

        /// <summary>
        /// Linux icon (medium size).
        /// </summary>
        public const string LaptopLinuxMd = $"LaptopLinuxMd{ImageDrawingPostfix}";

        /// <summary>
        /// Linux icon (small size).
        /// </summary>
        public const string LaptopLinuxSm = $"LaptopLinuxSm{ImageDrawingPostfix}";

        /// <summary>
        /// TV icon (medium size).
        /// </summary>
        public const string TVMd = $"TVMd{ImageDrawingPostfix}";

        /// <summary>
        /// TV icon (small size).
        /// </summary>
        public const string TVSm = $"TVSm{ImageDrawingPostfix}";

        /// <summary>
        /// Archive icon (small size).
        /// </summary>
        public const string ArchiveSm = $"ArchiveSm{ImageDrawingPostfix}";

        /// <summary>
        /// Archive icon (medium size).
        /// </summary>
        public const string ArchiveMd = $"ArchiveMd{ImageDrawingPostfix}";

        /// <summary>
        /// Archive icon (large size).
        /// </summary>
        public const string ArchiveLg = $"ArchiveLg{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Critical icon (large size).
        /// </summary>
        public const string BadgeCriticalLg = $"BadgeCriticalLg{ImageDrawingPostfix}";
        /// <summary>
        /// Badge Alert icon (extra-large size).
        /// </summary>
        public const string BadgeAlertXl = $"BadgeAlertXl{ImageDrawingPostfix}";
        /// <summary>
        /// Badge Alert icon (large size).
        /// </summary>
        public const string BadgeAlertLg = $"BadgeAlertLg{ImageDrawingPostfix}";
        /// <summary>
        /// Badge Alert icon (medium size).
        /// </summary>
        public const string BadgeAlertMd = $"BadgeAlertMd{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Success icon (large size).
        /// </summary>
        public const string BadgeSuccessLg = $"BadgeSuccessLg{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Info icon (large size).
        /// </summary>
        public const string BadgeInfoLg = $"BadgeInfoLg{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Warning icon (large size).
        /// </summary>
        public const string BadgeWarningLg = $"BadgeWarningLg{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Critical Neutral icon (large size).
        /// </summary>
        public const string BadgeCriticalNeutralLg = $"BadgeCriticalNeutralLg{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Success Neutral icon (large size).   
        /// </summary>
        public const string BadgeSuccessNeutralLg = $"BadgeSuccessNeutralLg{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Warning Neutral icon (large size).
        /// </summary>
        public const string BadgeWarningNeutralLg = $"BadgeWarningNeutralLg{ImageDrawingPostfix}";

        /// <summary>
        /// Badge Info Neutral icon (large size).
        /// </summary>
        public const string BadgeInfoNeutralLg = $"BadgeInfoNeutralLg{ImageDrawingPostfix}";

        /// <summary>
        /// Movies icon (large size).
        /// </summary>
        public const string MoviesLg = $"MoviesLg{ImageDrawingPostfix}";
        /// <summary>
        /// Movies icon (medium size).
        /// </summary>
        public const string MoviesMd = $"MoviesMd{ImageDrawingPostfix}";
        /// <summary>
        /// Movies icon (small size).
        /// </summary>
        public const string MoviesSm = $"MoviesSm{ImageDrawingPostfix}";

        /// <summary>
        /// Images icon (large size).
        /// </summary>
        public const string ImagesLg = $"ImagesLg{ImageDrawingPostfix}";
        /// <summary>
        /// Images icon (medium size).
        /// </summary>
        public const string ImagesMd = $"ImagesMd{ImageDrawingPostfix}";
        /// <summary>
        /// Images icon (small size).
        /// </summary>
        public const string ImagesSm = $"ImagesSm{ImageDrawingPostfix}";

        /// <summary>
        /// Documents icon (large size).
        /// </summary>
        public const string DocumentsLg = $"DocumentsLg{ImageDrawingPostfix}";
        /// <summary>
        /// Documents icon (medium size).
        /// </summary>
        public const string DocumentsMd = $"DocumentsMd{ImageDrawingPostfix}";
        /// <summary>
        /// Documents icon (small size).
        /// </summary>
        public const string DocumentsSm = $"DocumentsSm{ImageDrawingPostfix}";

        /// <summary>
        /// Music icon (large size).
        /// </summary>
        public const string MusicLg = $"MusicLg{ImageDrawingPostfix}";
        /// <summary>
        /// Music icon (medium size).
        /// </summary>
        public const string MusicMd = $"MusicMd{ImageDrawingPostfix}";
        /// <summary>
        /// Music icon (small size).
        /// </summary>
        public const string MusicSm = $"MusicSm{ImageDrawingPostfix}";

        /// <summary>
        /// Unknown icon (large size).
        /// </summary>
        public const string UnknownLg = $"UnknownLg{ImageDrawingPostfix}";
        /// <summary>
        /// Unknown icon (medium size).
        /// </summary>
        public const string UnknownMd = $"UnknownMd{ImageDrawingPostfix}";
        /// <summary>
        /// Unknown icon (small size).
        /// </summary>
        public const string UnknownSm = $"UnknownSm{ImageDrawingPostfix}";

        /// <summary>
        /// Program icon (large size).
        /// </summary>
        public const string ProgramLg = $"ProgramLg{ImageDrawingPostfix}";

        /// <summary>
        /// Program icon (medium size).
        /// </summary>
        public const string ProgramMd = $"ProgramMd{ImageDrawingPostfix}";

        /// <summary>
        /// Program icon (small size).
        /// </summary>
        public const string ProgramSm = $"ProgramSm{ImageDrawingPostfix}";

        /// <summary>
        /// System more icon (large size).
        /// </summary>
        public const string SystemMoreLg = $"SystemMoreLg{ImageDrawingPostfix}";

        /// <summary>
        /// System more icon (medium size).
        /// </summary>
        public const string SystemMoreMd = $"SystemMoreMd{ImageDrawingPostfix}";

        /// <summary>
        /// System more icon (small size).
        /// </summary>
        public const string SystemMoreSm = $"SystemMoreSm{ImageDrawingPostfix}";

        /// <summary>
        /// System lock icon (large size).
        /// </summary>
        public const string SystemLockLg = $"SystemLockLg{ImageDrawingPostfix}";
        /// <summary>
        /// System lock icon (medium size).
        /// </summary>
        public const string SystemLockMd = $"SystemLockMd{ImageDrawingPostfix}";
        /// <summary>
        /// System lock icon (small size).
        /// </summary>
        public const string SystemLockSm = $"SystemLockSm{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated server icon (filled, medium size).
        /// </summary>
        public const string DedicatedServerFilledMd = $"DedicatedServerFilledMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated server icon (large size).
        /// </summary>
        public const string DedicatedServerLg = $"DedicatedServerLg{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated server icon (medium size).
        /// </summary>
        public const string DedicatedServerMd = $"DedicatedServerMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dedicated server icon (small size).
        /// </summary>
        public const string DedicatedServerSm = $"DedicatedServerSm{ImageDrawingPostfix}";

        /// <summary>
        /// Malware protection icon (large size).
        /// </summary>
        public const string ThreatProtectionAntiMalwareLg = $"ThreatProtectionAntiMalwareLg{ImageDrawingPostfix}";
        /// <summary>
        /// Malware protection icon (medium size).
        /// </summary>
        public const string ThreatProtectionAntiMalwareMd = $"ThreatProtectionAntiMalwareMd{ImageDrawingPostfix}";
        /// <summary>
        /// Malware protection icon (small size).
        /// </summary>
        public const string ThreatProtectionAntiMalwareSm = $"ThreatProtectionAntiMalwareSm{ImageDrawingPostfix}";

        /// <summary>
        /// Advanced browsing protection icon (large size).
        /// </summary>
        public const string ThreatProtectionAdvancedBrowsingProtectionLg = $"ThreatProtectionAdvancedBrowsingProtectionLg{ImageDrawingPostfix}";
        /// <summary>
        /// Advanced browsing protection icon (medium size).
        /// </summary>
        public const string ThreatProtectionAdvancedBrowsingProtectionMd = $"ThreatProtectionAdvancedBrowsingProtectionMd{ImageDrawingPostfix}";
        /// <summary>
        /// Advanced browsing protection icon (small size).
        /// </summary>
        public const string ThreatProtectionAdvancedBrowsingProtectionSm = $"ThreatProtectionAdvancedBrowsingProtectionSm{ImageDrawingPostfix}";

        /// <summary>
        /// Ad and tracker blocker icon (large size).
        /// </summary>
        public const string ThreatProtectionAdAndTrackerBlockerLg = $"ThreatProtectionAdAndTrackerBlockerLg{ImageDrawingPostfix}";
        /// <summary>
        /// Ad and tracker blocker icon (medium size).
        /// </summary>
        public const string ThreatProtectionAdAndTrackerBlockerMd = $"ThreatProtectionAdAndTrackerBlockerMd{ImageDrawingPostfix}";
        /// <summary>
        /// Ad and tracker blocker icon (small size).
        /// </summary>
        public const string ThreatProtectionAdAndTrackerBlockerSm = $"ThreatProtectionAdAndTrackerBlockerSm{ImageDrawingPostfix}";

        /// <summary>
        /// Delete icon (large size).
        /// </summary>
        public const string DeleteLg = $"DeleteLg{ImageDrawingPostfix}";
        /// <summary>
        /// Delete icon (medium size).
        /// </summary>
        public const string DeleteMd = $"DeleteMd{ImageDrawingPostfix}";
        /// <summary>
        /// Delete icon (small size).
        /// </summary>
        public const string DeleteSm = $"DeleteSm{ImageDrawingPostfix}";

        /// <summary>
        /// Collapse icon (small size).
        /// </summary>
        public const string CollapseSm = $"CollapseSm{ImageDrawingPostfix}";

        /// <summary>
        /// Expand icon (small size).
        /// </summary>
        public const string ExpandSm = $"ExpandSm{ImageDrawingPostfix}";

        /// <summary>
        /// Minus icon (large size).
        /// </summary>
        public const string MinusLg = $"MinusLg{ImageDrawingPostfix}";
        /// <summary>
        /// Minus icon (medium size).
        /// </summary>
        public const string MinusMd = $"MinusMd{ImageDrawingPostfix}";
        /// <summary>
        /// Minus icon (small size).
        /// </summary>
        public const string MinusSm = $"MinusSm{ImageDrawingPostfix}";

        /// <summary>
        /// Plus icon (large size).
        /// </summary>
        public const string PlusLg = $"PlusLg{ImageDrawingPostfix}";
        /// <summary>
        /// Plus icon (medium size).
        /// </summary>
        public const string PlusMd = $"PlusMd{ImageDrawingPostfix}";
        /// <summary>
        /// Plus icon (small size).
        /// </summary>
        public const string PlusSm = $"PlusSm{ImageDrawingPostfix}";

        /// <summary>
        /// Chevron left icon (large size).
        /// </summary>
        public const string TopBarChevronLeftLg = $"TopBarChevronLeftLg{ImageDrawingPostfix}";
        /// <summary>
        /// Chevron left icon (medium size).
        /// </summary>
        public const string TopBarChevronLeftMd = $"TopBarChevronLeftMd{ImageDrawingPostfix}";
        /// <summary>
        /// Chevron left icon (small size).
        /// </summary>
        public const string TopBarChevronLeftSm = $"TopBarChevronLeftSm{ImageDrawingPostfix}";

        /// <summary>
        /// Bank account icon (large size).
        /// </summary>
        public const string BankAccountLg = $"BankAccountLg{ImageDrawingPostfix}";
        /// <summary>
        /// Bank account icon (medium size).
        /// </summary>
        public const string BankAccountMd = $"BankAccountMd{ImageDrawingPostfix}";
        /// <summary>
        /// Bank account icon (small size).
        /// </summary>
        public const string BankAccountSm = $"BankAccountSm{ImageDrawingPostfix}";
        /// <summary>
        /// Bank account icon (large size, red bubble).
        /// </summary>
        public const string BankAccountRedBubbleLg = $"BankAccountRedBubbleLg{ImageDrawingPostfix}";
        /// <summary>
        /// Bank account icon (medium size, red bubble).
        /// </summary>
        public const string BankAccountRedBubbleMd = $"BankAccountRedBubbleMd{ImageDrawingPostfix}";
        /// <summary>
        /// Bank account icon (small size, red bubble).
        /// </summary>
        public const string BankAccountRedBubbleSm = $"BankAccountRedBubbleSm{ImageDrawingPostfix}";

        /// <summary>
        /// Upgrade icon (large size).
        /// </summary>
        public const string UpgradeIconLg = $"UpgradeIconLg{ImageDrawingPostfix}";
        /// <summary>
        /// Upgrade icon (medium size).
        /// </summary>
        public const string UpgradeIconMd = $"UpgradeIconMd{ImageDrawingPostfix}";
        /// <summary>
        /// Upgrade icon (small size).
        /// </summary>
        public const string UpgradeIconSm = $"UpgradeIconSm{ImageDrawingPostfix}";

        /// <summary>
        /// Shut down icon (large size).
        /// </summary>
        public const string ShutDownLg = $"ShutDownLg{ImageDrawingPostfix}";
        /// <summary>
        /// Shut down icon (medium size).
        /// </summary>
        public const string ShutDownMd = $"ShutDownMd{ImageDrawingPostfix}";
        /// <summary>
        /// Shut down icon (small size).
        /// </summary>
        public const string ShutDownSm = $"ShutDownSm{ImageDrawingPostfix}";

        /// <summary>
        /// Live protection icon (large size).
        /// </summary>
        public const string LiveProtectionLg = $"LiveProtectionLg{ImageDrawingPostfix}";
        /// <summary>
        /// Live protection icon (medium size).
        /// </summary>
        public const string LiveProtectionMd = $"LiveProtectionMd{ImageDrawingPostfix}";
        /// <summary>
        /// Live protection icon (small size).
        /// </summary>
        public const string LiveProtectionSm = $"LiveProtectionSm{ImageDrawingPostfix}";

        /// <summary>
        /// Scam checker icon (large size).
        /// </summary>
        public const string ScamCheckerLg = $"ScamCheckerLg{ImageDrawingPostfix}";
        /// <summary>
        /// Scam checker icon (medium size).
        /// </summary>
        public const string ScamCheckerMd = $"ScamCheckerMd{ImageDrawingPostfix}";
        /// <summary>
        /// Scam checker icon (small size).
        /// </summary>
        public const string ScamCheckerSm = $"ScamCheckerSm{ImageDrawingPostfix}";

        /// <summary>
        /// Server group P2P icon (small size).
        /// </summary>
        public const string ServerGroupP2PSm = $"ServerGroupP2PSm{ImageDrawingPostfix}";
        /// <summary>
        /// Server group P2P icon (medium size).
        /// </summary>
        public const string ServerGroupP2PMd = $"ServerGroupP2PMd{ImageDrawingPostfix}";
        /// <summary>
        /// Server group P2P icon (large size).
        /// </summary>
        public const string ServerGroupP2PLg = $"ServerGroupP2PLg{ImageDrawingPostfix}";

        /// <summary>
        /// Server group Onion icon (small size).
        /// </summary>
        public const string ServerGroupOnionSm = $"ServerGroupOnionSm{ImageDrawingPostfix}";
        /// <summary>
        /// Server group Onion icon (medium size).
        /// </summary>
        public const string ServerGroupOnionMd = $"ServerGroupOnionMd{ImageDrawingPostfix}";
        /// <summary>
        /// Server group Onion icon (large size).
        /// </summary>
        public const string ServerGroupOnionLg = $"ServerGroupOnionLg{ImageDrawingPostfix}";

        /// <summary>
        /// Server group Obfuscated icon (small size).
        /// </summary>
        public const string ServerGroupObfuscatedSm = $"ServerGroupObfuscatedSm{ImageDrawingPostfix}";
        /// <summary>
        /// Server group Obfuscated icon (medium size).
        /// </summary>
        public const string ServerGroupObfuscatedMd = $"ServerGroupObfuscatedMd{ImageDrawingPostfix}";
        /// <summary>
        /// Server group Obfuscated icon (large size).
        /// </summary>
        public const string ServerGroupObfuscatedLg = $"ServerGroupObfuscatedLg{ImageDrawingPostfix}";

        /// <summary>
        /// Server group DoubleVpn icon (small size).
        /// </summary>
        public const string ServerGroupDoubleVpnSm = $"ServerGroupDoubleVpnSm{ImageDrawingPostfix}";
        /// <summary>
        /// Server group DoubleVpn icon (medium size).
        /// </summary>
        public const string ServerGroupDoubleVpnMd = $"ServerGroupDoubleVpnMd{ImageDrawingPostfix}";
        /// <summary>
        /// Server group DoubleVpn icon (large size).
        /// </summary>
        public const string ServerGroupDoubleVpnLg = $"ServerGroupDoubleVpnLg{ImageDrawingPostfix}";

        /// <summary>
        /// Server group StandardVpn icon (small size).
        /// </summary>
        public const string ServerGroupStandardVpnSm = $"ServerGroupStandardVpnSm{ImageDrawingPostfix}";
        /// <summary>
        /// Server group StandardVpn icon (medium size).
        /// </summary>
        public const string ServerGroupStandardVpnMd = $"ServerGroupStandardVpnMd{ImageDrawingPostfix}";
        /// <summary>
        /// Server group StandardVpn icon (large size).
        /// </summary>
        public const string ServerGroupStandardVpnLg = $"ServerGroupStandardVpnLg{ImageDrawingPostfix}";

        /// <summary>
        /// Dark Web Monitor icon (outlined, red bubble, large size).
        /// </summary>
        public const string NavigationDarkWebMonitorRedBubbleLg = $"NavigationDarkWebMonitorRedBubbleLg{ImageDrawingPostfix}";
        /// <summary>
        /// Dark Web Monitor icon (outlined, red bubble, medium size).
        /// </summary>
        public const string NavigationDarkWebMonitorRedBubbleMd = $"NavigationDarkWebMonitorRedBubbleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dark Web Monitor icon (filled, red bubble, large size).
        /// </summary>
        public const string NavigationDarkWebMonitorFilledRedBubbleLg = $"NavigationDarkWebMonitorFilledRedBubbleLg{ImageDrawingPostfix}";
        /// <summary>
        /// Dark Web Monitor icon (filled, red bubble, medium size).
        /// </summary>
        public const string NavigationDarkWebMonitorFilledRedBubbleMd = $"NavigationDarkWebMonitorFilledRedBubbleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dark Web Monitor icon (outlined, green bubble, large size).
        /// </summary>
        public const string NavigationDarkWebMonitorGreenBubbleLg = $"NavigationDarkWebMonitorGreenBubbleLg{ImageDrawingPostfix}";
        /// <summary>
        /// Dark Web Monitor icon (outlined, green bubble, medium size).
        /// </summary>
        public const string NavigationDarkWebMonitorGreenBubbleMd = $"NavigationDarkWebMonitorGreenBubbleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Dark Web Monitor icon (filled, green bubble, large size).
        /// </summary>
        public const string NavigationDarkWebMonitorFilledGreenBubbleLg = $"NavigationDarkWebMonitorFilledGreenBubbleLg{ImageDrawingPostfix}";
        /// <summary>
        /// Dark Web Monitor icon (filled, green bubble, medium size).
        /// </summary>
        public const string NavigationDarkWebMonitorFilledGreenBubbleMd = $"NavigationDarkWebMonitorFilledGreenBubbleMd{ImageDrawingPostfix}";

        /// <summary>
        /// Melranex Pass logo icon (extra large size).
        /// </summary>
        public const string RalreRaLogoXl = $"RalreRaLogoXl{ImageDrawingPostfix}";

        /// <summary>
        /// Negative space image drawing for Meldetra logo image.
        /// </summary>
        public const string MeldetraLogoXl = $"MeldetraLogoXl{ImageDrawingPostfix}";

        /// <summary>
        /// Coveron logo icon (extra large size).
        /// </summary>
        public const string CoveronLogoXl = $"CoveronLogoXl{ImageDrawingPostfix}";

        /// <summary>
        /// Email icon (medium size).
        /// </summary>
        public const string EmailMd = $"EmailMd{ImageDrawingPostfix}";

        /// <summary>
        /// Facebook icon (medium size).
        /// </summary>
        public const string FacebookMd = $"FacebookMd{ImageDrawingPostfix}";

        /// <summary>
        /// Messenger icon (medium size).
        /// </summary>
        public const string MessengerMd = $"MessengerMd{ImageDrawingPostfix}";

        /// <summary>
        /// Whatsapp icon (medium size).
        /// </summary>
        public const string WhatsappMd = $"WhatsappMd{ImageDrawingPostfix}";

        /// <summary>
        /// X (Twitter) icon (medium size).
        /// </summary>
        public const string XMd = $"XMd{ImageDrawingPostfix}";

        /// <summary>
        /// Copy icon (small size).
        /// </summary>
        public const string CopySm = $"CopySm{ImageDrawingPostfix}";

        /// <summary>
        /// Copy icon (medium size).
        /// </summary>
        public const string CopyMd = $"CopyMd{ImageDrawingPostfix}";

        /// <summary>
        /// Copy icon (large size).
        /// </summary>
        public const string CopyLg = $"CopyLg{ImageDrawingPostfix}";

        /// <summary>
        /// Digital Footprint icon (small size).
        /// </summary>
        public const string DigitalFootprintSm = $"DigitalFootprintSm{ImageDrawingPostfix}";
        /// <summary>
        /// Digital Footprint icon (medium size).
        /// </summary>
        public const string DigitalFootprintMd = $"DigitalFootprintMd{ImageDrawingPostfix}";
        /// <summary>
        /// Digital Footprint icon (large size).
        /// </summary>
        public const string DigitalFootprintLg = $"DigitalFootprintLg{ImageDrawingPostfix}";

        /// <summary>
        /// System scan folder icon (large size).
        /// </summary>
        public const string SystemScanFolderLg = $"SystemScanFolderLg{ImageDrawingPostfix}";

        /// <summary>
        /// Connection settings icon (small size).
        /// </summary>
        public const string ConnectionSettingsSm = $"ConnectionSettingsSm{ImageDrawingPostfix}";
        /// <summary>
        /// Connection settings icon (medium size).
        /// </summary>
        public const string ConnectionSettingsMd = $"ConnectionSettingsMd{ImageDrawingPostfix}";
        /// <summary>
        /// Connection settings icon (large size).
        /// </summary>
        public const string ConnectionSettingsLg = $"ConnectionSettingsLg{ImageDrawingPostfix}";

        /// <summary>
        /// Remote Access VPN icon (medium size).
        /// </summary>
        public const string RemoteAccessVpnMd = $"RemoteAccessVpnMd{ImageDrawingPostfix}";

        /// <summary>
        /// Data privacy icon (medium size).
        /// </summary>
        public const string DataPrivacyMd = $"DataPrivacyMd{ImageDrawingPostfix}";

        /// <summary>
        /// Location Spoofing icon (medium size).
        /// </summary>
        public const string LocationSpoofingMd = $"LocationSpoofingMd{ImageDrawingPostfix}";

        /// <summary>
        /// Wi-Fi icon (medium size).
        /// </summary>
        public const string WifiMd = $"WifiMd{ImageDrawingPostfix}";

        /// <summary>
        /// Kill switch icon (medium size).
        /// </summary>
        public const string KillSwitchMd = $"KillSwitchMd{ImageDrawingPostfix}";
    }
}
