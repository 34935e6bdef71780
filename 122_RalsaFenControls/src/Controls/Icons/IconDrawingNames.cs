/*
 * Holds the key strings for icon drawings and for two shared brushes as compile-time constants, so
 * callers pass a named field instead of typing the text. The two brush keys begin with
 * "ImageDrawing". The drawing keys follow another pattern: the field name, then the text held in
 * ImageDrawingPostfix, so TitleBarClose holds "TitleBarClose" + "ImageDrawing". Every member is a
 * const string with no state or behaviour, and C# copies a const value into calling code when that
 * code is compiled. Because keys are plain strings, what must agree with an asset's key is the
 * value, not the field name.
 */
namespace RalsaFen.Controls.Controls.Icons
{
    /// <summary>
    /// This class contains all icon asset keys.
    /// </summary>
    public static class IconDrawingNames
    {
        /// <summary>
        /// Internal, so only code in this assembly can use it to append or strip the suffix. The
        /// public keys spell the suffix out in full rather than referring to this field, so
        /// changing this value changes none of them. Example: "SystemClose24" + ImageDrawingPostfix
        /// gives "SystemClose24ImageDrawing", which equals SystemClose24; trimming the 12-character
        /// postfix from that 25-character value leaves the 13-character "SystemClose24".
        /// </summary>
        internal const string ImageDrawingPostfix = "ImageDrawing";

        /// <summary>
        /// Unlike the drawing keys, this value starts with the postfix text instead of ending with
        /// it. So EndsWith(ImageDrawingPostfix) is false for it and StartsWith(ImageDrawingPostfix)
        /// is true, and any selection of drawing keys by suffix leaves both brush keys out. Its
        /// value equals its field name, so either can be searched for when tracing where the brush
        /// is requested.
        /// </summary>
        public const string ImageDrawingForegroundBrush = "ImageDrawingForegroundBrush";

        /// <summary>
        /// A prefix test on ImageDrawingPostfix matches this key and the foreground brush key, and
        /// no drawing key in this class, because every drawing key starts with its own name.
        /// Telling the two brushes apart needs the full string, since they differ only after the
        /// shared prefix, at "State" versus "Foreground".
        /// </summary>
        public const string ImageDrawingStateBrush = "ImageDrawingStateBrush";

        /// <summary>
        /// The title bar keys carry no number before the postfix, unlike most System keys below.
        /// Code that builds a key from a base name plus a number cannot produce these, so they have
        /// to be referenced by field.
        /// </summary>
        public const string TitleBarArrowBack = "TitleBarArrowBackImageDrawing";

        /// <summary>
        /// The two logo keys differ only in the word between "TitleBar" and "RelLogo". Picking the
        /// wrong field still compiles and simply requests the other string, so a mix-up shows up
        /// only when the icon is drawn, not at build time.
        /// </summary>
        public const string TitleBarLorbeRelLogo = "TitleBarLorbeRelLogoImageDrawing";

        public const string TitleBarDraviRelLogo = "TitleBarDraviRelLogoImageDrawing";

        /// <summary>
        /// Maximize and Restore are separate keys, and nothing in this class switches between them.
        /// A caller that shows one or the other according to window state must choose the field
        /// itself each time that state changes.
        /// </summary>
        public const string TitleBarMinimize = "TitleBarMinimizeImageDrawing";

        public const string TitleBarMaximize = "TitleBarMaximizeImageDrawing";

        public const string TitleBarRestore = "TitleBarRestoreImageDrawing";

        public const string TitleBarClose = "TitleBarCloseImageDrawing";

        /// <summary>
        /// Four directional keys that, like the title bar set, have no number. They are distinct
        /// from the System arrow keys that follow: "ScrollBarArrowUpImageDrawing" and
        /// "SystemArrowUp16ImageDrawing" share only the word "ArrowUp", so replacing one field with
        /// the other requests a different asset.
        /// </summary>
        public const string ScrollBarArrowLeft = "ScrollBarArrowLeftImageDrawing";

        public const string ScrollBarArrowRight = "ScrollBarArrowRightImageDrawing";

        public const string ScrollBarArrowUp = "ScrollBarArrowUpImageDrawing";

        public const string ScrollBarArrowDown = "ScrollBarArrowDownImageDrawing";

        /// <summary>
        /// From here the System keys put a number directly before the postfix. The 24 and 16 forms
        /// are unrelated strings, so switching SystemArrowDown24 to SystemArrowDown16 replaces
        /// "...Down24ImageDrawing" with "...Down16ImageDrawing". No constant in this class is
        /// derived from another, so each form must be declared on its own.
        /// </summary>
        public const string SystemArrowDown24 = "SystemArrowDown24ImageDrawing";

        public const string SystemArrowDown16 = "SystemArrowDown16ImageDrawing";

        public const string SystemArrowUp24 = "SystemArrowUp24ImageDrawing";

        public const string SystemArrowUp16 = "SystemArrowUp16ImageDrawing";

        public const string SystemArrowRight24 = "SystemArrowRight24ImageDrawing";

        public const string SystemArrowRight16 = "SystemArrowRight16ImageDrawing";

        public const string SystemArrowLeft24 = "SystemArrowLeft24ImageDrawing";

        public const string SystemArrowLeft16 = "SystemArrowLeft16ImageDrawing";

        /// <summary>
        /// SystemClose24 and TitleBarClose hold different strings, "SystemClose24ImageDrawing"
        /// against "TitleBarCloseImageDrawing". Swapping one for the other changes which asset is
        /// requested, even though both names mention closing.
        /// </summary>
        public const string SystemClose24 = "SystemClose24ImageDrawing";

        public const string SystemClose16 = "SystemClose16ImageDrawing";

        /// <summary>
        /// SystemInfo and SystemAlert are separate keys from the later SystemInfoCircle,
        /// SystemAlertCircle and SystemAlertTriangle keys. A longer name produces a different
        /// string, not a variant chosen at runtime, so "SystemInfo24ImageDrawing" never matches
        /// "SystemInfoCircle24ImageDrawing".
        /// </summary>
        public const string SystemInfo24 = "SystemInfo24ImageDrawing";

        public const string SystemInfo16 = "SystemInfo16ImageDrawing";

        public const string SystemAlert24 = "SystemAlert24ImageDrawing";

        public const string SystemAlert16 = "SystemAlert16ImageDrawing";

        public const string SystemCheck24 = "SystemCheck24ImageDrawing";

        public const string SystemCheck16 = "SystemCheck16ImageDrawing";

        /// <summary>
        /// The Bold keys put "Bold" after "Check" and before the number. SystemCheckBold16
        /// therefore holds "SystemCheckBold16ImageDrawing", and no suffix added to SystemCheck16's
        /// value turns it into this key.
        /// </summary>
        public const string SystemCheckBold24 = "SystemCheckBold24ImageDrawing";

        public const string SystemCheckBold16 = "SystemCheckBold16ImageDrawing";

        public const string SystemShutDown24 = "SystemShutDown24ImageDrawing";

        public const string SystemShutDown16 = "SystemShutDown16ImageDrawing";

        public const string SystemSearch24 = "SystemSearch24ImageDrawing";

        public const string SystemSearch16 = "SystemSearch16ImageDrawing";

        /// <summary>
        /// Letter case is part of the key. This value contains "WiFi", while SystemWifi16 further
        /// down contains "Wifi". Under C#'s default ordinal string equality,
        /// "SystemWiFi24ImageDrawing" and a hand-built "SystemWifi24ImageDrawing" are not equal, so
        /// referencing the field is the way to get the exact text.
        /// </summary>
        public const string SystemWiFi24 = "SystemWiFi24ImageDrawing";

        public const string SystemWiFiOff24 = "SystemWiFiOff24ImageDrawing";

        public const string SystemSettings24 = "SystemSettings24ImageDrawing";

        public const string SystemKillSwitch24 = "SystemKillSwitch24ImageDrawing";

        public const string SystemSplitTunneling24 = "SystemSplitTunneling24ImageDrawing";

        public const string SystemDarkWebMonitor24 = "SystemDarkWebMonitor24ImageDrawing";

        /// <summary>
        /// A "v2" key sits beside the unsuffixed key of the same name and number. The suffix goes
        /// before the postfix, giving "SystemDarkWebMonitor24v2ImageDrawing". Both keys stay
        /// declared side by side, so the caller decides which one to request.
        /// </summary>
        public const string SystemDarkWebMonitor24v2 = "SystemDarkWebMonitor24v2ImageDrawing";

        public const string SystemDarkWebMonitorPersonalIdentifier24 = "SystemDarkWebMonitorPersonalIdentifier24ImageDrawing";

        /// <summary>
        /// These two keys end in letters rather than a number before the postfix. Code that expects
        /// digits between name and postfix finds none in "DarkWebMonitorProMdImageDrawing" and must
        /// handle that case.
        /// </summary>
        public const string DarkWebMonitorProMd = "DarkWebMonitorProMdImageDrawing";

        public const string DarkWebMonitorProLg = "DarkWebMonitorProLgImageDrawing";

        /// <summary>
        /// Without the leading "System", these keys share no prefix with SystemDarkWebMonitor24. A
        /// search by the prefix "SystemDarkWebMonitor" leaves them out, while a search for
        /// "DarkWebMonitor" anywhere in the value includes them.
        /// </summary>
        public const string DarkWebMonitorAssetManagement24 = "DarkWebMonitorAssetManagement24ImageDrawing";

        public const string DarkWebMonitorAssetManagementAlert24 = "DarkWebMonitorAssetManagementAlert24ImageDrawing";

        /// <summary>
        /// SystemUser24 and SystemUser16 are declared far apart. Declaration order in this class
        /// has no effect on the values, since no constant here refers to another, so fields can be
        /// regrouped without changing any key.
        /// </summary>
        public const string SystemUser24 = "SystemUser24ImageDrawing";

        public const string SystemAddApps24 = "SystemAddApps24ImageDrawing";

        public const string SystemHelpSpeechBubble24 = "SystemHelpSpeechBubble24ImageDrawing";

        public const string SystemThreeDots24 = "SystemThreeDots24ImageDrawing";

        public const string SystemThreeDots16 = "SystemThreeDots16ImageDrawing";

        public const string SystemReferral24 = "SystemReferral24ImageDrawing";

        public const string SystemReferral16 = "SystemReferral16ImageDrawing";

        public const string SystemSettingsAdvanced24 = "SystemSettingsAdvanced24ImageDrawing";

        public const string SystemAddApps16 = "SystemAddApps16ImageDrawing";

        public const string SystemAddDevice16 = "SystemAddDevice16ImageDrawing";

        public const string SystemAddDevice24 = "SystemAddDevice24ImageDrawing";

        /// <summary>
        /// This pair uses a lowercase "v2", while keys such as SystemOnionVpn16V2 further down use
        /// an uppercase "V2". Each value keeps its letter case exactly, so no single rule can build
        /// the suffixed key for every name.
        /// </summary>
        public const string SystemAddDevice16v2 = "SystemAddDevice16v2ImageDrawing";

        public const string SystemAddDevice24v2 = "SystemAddDevice24v2ImageDrawing";

        public const string SystemSettingsAdvanced16 = "SystemSettingsAdvanced16ImageDrawing";

        public const string SystemAlertCircle16 = "SystemAlertCircle16ImageDrawing";

        public const string SystemAlertCircle24 = "SystemAlertCircle24ImageDrawing";

        public const string SystemAlertTriangle16 = "SystemAlertTriangle16ImageDrawing";

        /// <summary>
        /// The triangle set has v2 keys at 16, 24 and 32, but unsuffixed keys only at 16 and 24.
        /// Code that falls back from a v2 key to the plain key of the same number has no
        /// "SystemAlertTriangle32ImageDrawing" constant to fall back to.
        /// </summary>
        public const string SystemAlertTriangle16v2 = "SystemAlertTriangle16v2ImageDrawing";

        public const string SystemAlertTriangle24 = "SystemAlertTriangle24ImageDrawing";

        public const string SystemAlertTriangle24v2 = "SystemAlertTriangle24v2ImageDrawing";

        public const string SystemAlertTriangle32v2 = "SystemAlertTriangle32v2ImageDrawing";

        /// <summary>
        /// In platform keys, the platform word is part of the name rather than a separate
        /// parameter. For example, "SystemAndroid16ImageDrawing" is one string, and the same word
        /// also appears inside longer keys such as SystemPhoneAndroid16 and SystemTabletAndroid16.
        /// </summary>
        public const string SystemAndroid16 = "SystemAndroid16ImageDrawing";

        public const string SystemAndroid24 = "SystemAndroid24ImageDrawing";

        public const string SystemApple16 = "SystemApple16ImageDrawing";

        public const string SystemApple24 = "SystemApple24ImageDrawing";

        /// <summary>
        /// Auto-connect has five keys in this block: 16, 24, 32, 16v2 and 24v2. Two more, 16V3 and
        /// 24V3 with an uppercase V, come near the end. A prefix search for "SystemAutoConnect"
        /// therefore returns seven keys, and their suffixes differ in case.
        /// </summary>
        public const string SystemAutoConnect16 = "SystemAutoConnect16ImageDrawing";

        public const string SystemAutoConnect24 = "SystemAutoConnect24ImageDrawing";

        public const string SystemAutoConnect32 = "SystemAutoConnect32ImageDrawing";

        public const string SystemAutoConnect16v2 = "SystemAutoConnect16v2ImageDrawing";

        public const string SystemAutoConnect24v2 = "SystemAutoConnect24v2ImageDrawing";

        public const string SystemBell16 = "SystemBell16ImageDrawing";

        public const string SystemBell24 = "SystemBell24ImageDrawing";

        public const string SystemCalendar16 = "SystemCalendar16ImageDrawing";

        public const string SystemCalendar24 = "SystemCalendar24ImageDrawing";

        public const string SystemChrome16 = "SystemChrome16ImageDrawing";

        public const string SystemChrome24 = "SystemChrome24ImageDrawing";

        /// <summary>
        /// "SystemCity16ImageDrawing" and "SystemCityLocation16ImageDrawing" share only
        /// "SystemCity" at the start. A prefix search for "SystemCity" returns both families, five
        /// keys in all, so selecting one family needs the number or the full name.
        /// </summary>
        public const string SystemCity16 = "SystemCity16ImageDrawing";

        public const string SystemCity24 = "SystemCity24ImageDrawing";

        public const string SystemCityLocation16 = "SystemCityLocation16ImageDrawing";

        public const string SystemCityLocation24 = "SystemCityLocation24ImageDrawing";

        public const string SystemCityLocation32 = "SystemCityLocation32ImageDrawing";

        public const string SystemCopy16 = "SystemCopy16ImageDrawing";

        public const string SystemCopy24 = "SystemCopy24ImageDrawing";

        public const string SystemCloud24 = "SystemCloud24ImageDrawing";

        public const string SystemDarkMode16 = "SystemDarkMode16ImageDrawing";

        public const string SystemDarkMode24 = "SystemDarkMode24ImageDrawing";

        /// <summary>
        /// This 16 key sits apart from the 24 and 24v2 keys above. Grouping in the source does not
        /// affect any value, and a number cannot be swapped on a v2 key to reach this one, because
        /// the result would be "SystemDarkWebMonitor16v2", which no field holds.
        /// </summary>
        public const string SystemDarkWebMonitor16 = "SystemDarkWebMonitor16ImageDrawing";

        public const string SystemDevices16 = "SystemDevices16ImageDrawing";

        public const string SystemDevices24 = "SystemDevices24ImageDrawing";

        public const string SystemDiagnostics16 = "SystemDiagnostics16ImageDrawing";

        public const string SystemDiagnostics24 = "SystemDiagnostics24ImageDrawing";

        /// <summary>
        /// Acronyms keep their own casing from key to key: "DNS" here and in "SystemTPDNSAdBlock",
        /// but "Dns" in SystemTPDnsFiltering24. The exact value of each field, not a casing
        /// convention, decides the key.
        /// </summary>
        public const string SystemDNS16 = "SystemDNS16ImageDrawing";

        public const string SystemDNS24 = "SystemDNS24ImageDrawing";

        public const string SystemFacebook16 = "SystemFacebook16ImageDrawing";

        public const string SystemFacebook24 = "SystemFacebook24ImageDrawing";

        public const string SystemFile16 = "SystemFile16ImageDrawing";

        public const string SystemFile24 = "SystemFile24ImageDrawing";

        public const string SystemGaming16 = "SystemGaming16ImageDrawing";

        public const string SystemGaming24 = "SystemGaming24ImageDrawing";

        public const string SystemGift16 = "SystemGift16ImageDrawing";

        public const string SystemGift24 = "SystemGift24ImageDrawing";

        public const string SystemGlobe16 = "SystemGlobe16ImageDrawing";

        public const string SystemGlobe24 = "SystemGlobe24ImageDrawing";

        public const string SystemHelpSpeechBubble16 = "SystemHelpSpeechBubble16ImageDrawing";

        /// <summary>
        /// The image family mixes suffix levels: 16, 24, 16v2, 24v2, 24v3 and 32v3. There is a v3
        /// key for 24 and 32 and a v2 key for 16 and 24, so a caller moving between suffixes by
        /// number must check which fields exist.
        /// </summary>
        public const string SystemImage16 = "SystemImage16ImageDrawing";

        public const string SystemImage16v2 = "SystemImage16v2ImageDrawing";

        public const string SystemImage24v2 = "SystemImage24v2ImageDrawing";

        public const string SystemImage32v3 = "SystemImage32v3ImageDrawing";

        public const string SystemImage24v3 = "SystemImage24v3ImageDrawing";

        public const string SystemImage24 = "SystemImage24ImageDrawing";

        public const string SystemInfoCircle16 = "SystemInfoCircle16ImageDrawing";

        public const string SystemInfoCircle24 = "SystemInfoCircle24ImageDrawing";

        public const string SystemInstagram16 = "SystemInstagram16ImageDrawing";

        public const string SystemInstagram24 = "SystemInstagram24ImageDrawing";

        public const string SystemIP16 = "SystemIP16ImageDrawing";

        public const string SystemIP24 = "SystemIP24ImageDrawing";

        /// <summary>
        /// SystemKillSwitch16 is here, while SystemKillSwitch24 is in the earlier block. The Apps
        /// and Internet keys extend the name before the number, as in
        /// "SystemKillSwitchApps16ImageDrawing", so they are separate keys and not states of one
        /// icon.
        /// </summary>
        public const string SystemKillSwitch16 = "SystemKillSwitch16ImageDrawing";

        public const string SystemKillSwitchApps16 = "SystemKillSwitchApps16ImageDrawing";

        public const string SystemKillSwitchApps24 = "SystemKillSwitchApps24ImageDrawing";

        public const string SystemKillSwitchInternet16 = "SystemKillSwitchInternet16ImageDrawing";

        public const string SystemKillSwitchInternet24 = "SystemKillSwitchInternet24ImageDrawing";

        public const string SystemLanguage16 = "SystemLanguage16ImageDrawing";

        public const string SystemLanguage24 = "SystemLanguage24ImageDrawing";

        /// <summary>
        /// Laptop keys come as three platform-named sets with 16, 24 and 32, plus a plain set with
        /// only 24 and 16. The platform word sits between "Laptop" and the number, so
        /// "SystemLaptop16ImageDrawing" and "SystemLaptopWindows16ImageDrawing" are distinct, and a
        /// prefix search for "SystemLaptop" returns all eleven.
        /// </summary>
        public const string SystemLaptopApple16 = "SystemLaptopApple16ImageDrawing";

        public const string SystemLaptopApple24 = "SystemLaptopApple24ImageDrawing";

        public const string SystemLaptopApple32 = "SystemLaptopApple32ImageDrawing";

        public const string SystemLaptopWindows16 = "SystemLaptopWindows16ImageDrawing";

        public const string SystemLaptopWindows24 = "SystemLaptopWindows24ImageDrawing";

        public const string SystemLaptopWindows32 = "SystemLaptopWindows32ImageDrawing";

        public const string SystemLaptop24 = "SystemLaptop24ImageDrawing";

        public const string SystemLaptop16 = "SystemLaptop16ImageDrawing";

        public const string SystemLightning16 = "SystemLightning16ImageDrawing";

        public const string SystemLightning24 = "SystemLightning24ImageDrawing";

        public const string SystemLinkedIn16 = "SystemLinkedIn16ImageDrawing";

        public const string SystemLinkedIn24 = "SystemLinkedIn24ImageDrawing";

        public const string SystemLaptopLinux16 = "SystemLaptopLinux16ImageDrawing";

        public const string SystemLaptopLinux24 = "SystemLaptopLinux24ImageDrawing";

        public const string SystemLaptopLinux32 = "SystemLaptopLinux32ImageDrawing";

        public const string SystemLocked16 = "SystemLocked16ImageDrawing";

        public const string SystemLocked24 = "SystemLocked24ImageDrawing";

        public const string SystemLogo16 = "SystemLogo16ImageDrawing";

        public const string SystemLogo24 = "SystemLogo24ImageDrawing";

        public const string SystemMail16 = "SystemMail16ImageDrawing";

        public const string SystemMail24 = "SystemMail24ImageDrawing";

        public const string SystemMail16v2 = "SystemMail16v2ImageDrawing";

        public const string SystemMail24v2 = "SystemMail24v2ImageDrawing";

        public const string SystemMailRecieved16 = "SystemMailRecieved16ImageDrawing";

        public const string SystemMailRecieved24 = "SystemMailRecieved24ImageDrawing";

        public const string SystemMailSent16 = "SystemMailSent16ImageDrawing";

        public const string SystemMailSent24 = "SystemMailSent24ImageDrawing";

        public const string SystemMailSent16v2 = "SystemMailSent16v2ImageDrawing";

        public const string SystemMailSent24v2 = "SystemMailSent24v2ImageDrawing";

        /// <summary>
        /// Meshnet has plain 16, 24 and 32 keys here, a 16V2 key near the end, and many longer
        /// names below that start with the same text. Any lookup by prefix therefore needs the full
        /// name up to the number to pick out one icon.
        /// </summary>
        public const string SystemMeshnet16 = "SystemMeshnet16ImageDrawing";

        public const string SystemMeshnet24 = "SystemMeshnet24ImageDrawing";

        public const string SystemMeshnet32 = "SystemMeshnet32ImageDrawing";

        public const string SystemMessenger16 = "SystemMessenger16ImageDrawing";

        public const string SystemMessenger24 = "SystemMessenger24ImageDrawing";

        public const string SystemMFA16 = "SystemMFA16ImageDrawing";

        public const string SystemMFA24 = "SystemMFA24ImageDrawing";

        public const string SystemMinus16 = "SystemMinus16ImageDrawing";

        public const string SystemMinus24 = "SystemMinus24ImageDrawing";

        public const string SystemMelranexLayer16 = "SystemMelranexLayer16ImageDrawing";

        public const string SystemMelranexLayer24 = "SystemMelranexLayer24ImageDrawing";

        public const string SystemEvriLix16 = "SystemEvriLix16ImageDrawing";

        public const string SystemEvriLix24 = "SystemEvriLix24ImageDrawing";

        public const string SystemRalreRa16 = "SystemRalreRa16ImageDrawing";

        public const string SystemRalreRa24 = "SystemRalreRa24ImageDrawing";

        public const string SystemStandardVpn16 = "SystemStandardVpn16ImageDrawing";

        public const string SystemStandardVpn24 = "SystemStandardVpn24ImageDrawing";

        /// <summary>
        /// The plain keys spell the word "OnionVPN", while the suffixed ones spell it "OnionVpn"
        /// with "V2". Appending "V2" to SystemOnionVPN16's name gives "SystemOnionVPN16V2", not
        /// "SystemOnionVpn16V2", so the suffixed key cannot be made from the plain field's text.
        /// </summary>
        public const string SystemOnionVPN16 = "SystemOnionVPN16ImageDrawing";

        public const string SystemOnionVPN24 = "SystemOnionVPN24ImageDrawing";

        public const string SystemOnionVPN32 = "SystemOnionVPN32ImageDrawing";

        public const string SystemOnionVpn16V2 = "SystemOnionVpn16V2ImageDrawing";

        public const string SystemOnionVpn24V2 = "SystemOnionVpn24V2ImageDrawing";

        public const string SystemOnionVpn32V2 = "SystemOnionVpn32V2ImageDrawing";

        /// <summary>
        /// P2P puts digits inside the name, so the number before the postfix is not the first digit
        /// in the key. In "SystemP2P24ImageDrawing", the first digit is the "2" at index 7, while
        /// the number before the postfix is the "24" after "P2P". Parsing must read back from the
        /// postfix.
        /// </summary>
        public const string SystemP2P16 = "SystemP2P16ImageDrawing";

        public const string SystemP2P24 = "SystemP2P24ImageDrawing";

        public const string SystemP2P32 = "SystemP2P32ImageDrawing";

        public const string SystemP2P16V2 = "SystemP2P16V2ImageDrawing";

        public const string SystemP2P24V2 = "SystemP2P24V2ImageDrawing";

        public const string SystemP2P32V2 = "SystemP2P32V2ImageDrawing";

        public const string SystemPassword16 = "SystemPassword16ImageDrawing";

        public const string SystemPassword24 = "SystemPassword24ImageDrawing";

        public const string SystemPhoneAndroid16 = "SystemPhoneAndroid16ImageDrawing";

        public const string SystemPhoneAndroid24 = "SystemPhoneAndroid24ImageDrawing";

        public const string SystemPhoneApple16 = "SystemPhoneApple16ImageDrawing";

        public const string SystemPhoneApple24 = "SystemPhoneApple24ImageDrawing";

        /// <summary>
        /// The phone keys come as platform sets and a plain set, each with 24 and 16. Here 24 is
        /// declared before 16, which, like all ordering in this class, has no effect on the values.
        /// </summary>
        public const string SystemPhone24 = "SystemPhone24ImageDrawing";

        public const string SystemPhone16 = "SystemPhone16ImageDrawing";

        public const string SystemPlus16 = "SystemPlus16ImageDrawing";

        public const string SystemPlus24 = "SystemPlus24ImageDrawing";

        public const string SystemUserAdd16 = "SystemUserAdd16ImageDrawing";

        public const string SystemUserAdd24 = "SystemUserAdd24ImageDrawing";

        public const string SystemProjects16 = "SystemProjects16ImageDrawing";

        public const string SystemProjects24 = "SystemProjects24ImageDrawing";

        public const string SystemProtocol16 = "SystemProtocol16ImageDrawing";

        public const string SystemProtocol24 = "SystemProtocol24ImageDrawing";

        public const string SystemRefresh16 = "SystemRefresh16ImageDrawing";

        public const string SystemRefresh24 = "SystemRefresh24ImageDrawing";

        public const string SystemRefresh16v2 = "SystemRefresh16v2ImageDrawing";

        public const string SystemRefresh24v2 = "SystemRefresh24v2ImageDrawing";

        public const string SystemRemote16 = "SystemRemote16ImageDrawing";

        public const string SystemRemote24 = "SystemRemote24ImageDrawing";

        public const string SystemSecurityScore16 = "SystemSecurityScore16ImageDrawing";

        public const string SystemSecurityScore24 = "SystemSecurityScore24ImageDrawing";

        public const string SystemSecurityScore16v2 = "SystemSecurityScore16v2ImageDrawing";

        public const string SystemSecurityScore24v2 = "SystemSecurityScore24v2ImageDrawing";

        public const string SystemServer16 = "SystemServer16ImageDrawing";

        public const string SystemServer24 = "SystemServer24ImageDrawing";

        /// <summary>
        /// SystemSettings16 pairs with SystemSettings24 far above. The General and Advanced keys
        /// share the "SystemSettings" prefix, so a prefix search for it returns six keys: plain,
        /// General and Advanced, each at 16 and 24.
        /// </summary>
        public const string SystemSettings16 = "SystemSettings16ImageDrawing";

        public const string SystemSettingsGeneral16 = "SystemSettingsGeneral16ImageDrawing";

        public const string SystemSettingsGeneral24 = "SystemSettingsGeneral24ImageDrawing";

        public const string SystemShare16 = "SystemShare16ImageDrawing";

        public const string SystemShare24 = "SystemShare24ImageDrawing";

        public const string SystemShare16v2 = "SystemShare16v2ImageDrawing";

        public const string SystemShare24v2 = "SystemShare24v2ImageDrawing";

        public const string SystemSplitTunneling16 = "SystemSplitTunneling16ImageDrawing";

        public const string SystemSplitTunnelingSettings16 = "SystemSplitTunnelingSettings16ImageDrawing";

        public const string SystemSplitTunnelingSettings24 = "SystemSplitTunnelingSettings24ImageDrawing";

        public const string SystemTabletAndroid16 = "SystemTabletAndroid16ImageDrawing";

        public const string SystemTabletAndroid24 = "SystemTabletAndroid24ImageDrawing";

        public const string SystemTabletApple16 = "SystemTabletApple16ImageDrawing";

        public const string SystemTabletApple24 = "SystemTabletApple24ImageDrawing";

        /// <summary>
        /// The TP keys put "TP" right after "System". The first ones come in 16 and 24 pairs, most
        /// later TP keys have only a 24 form, and some have a 32 form further down, so which
        /// numbers exist differs from key to key.
        /// </summary>
        public const string SystemTP16 = "SystemTP16ImageDrawing";

        public const string SystemTP24 = "SystemTP24ImageDrawing";

        public const string SystemTPPro16 = "SystemTPPro16ImageDrawing";

        public const string SystemTPPro24 = "SystemTPPro24ImageDrawing";

        public const string SystemTPBlockAds16 = "SystemTPBlockAds16ImageDrawing";

        public const string SystemTPBlockAds24 = "SystemTPBlockAds24ImageDrawing";

        public const string SystemTPBlockWeb16 = "SystemTPBlockWeb16ImageDrawing";

        public const string SystemTPBlockWeb24 = "SystemTPBlockWeb24ImageDrawing";

        public const string SystemTPDeepScan16 = "SystemTPDeepScan16ImageDrawing";

        public const string SystemTPDeepScan24 = "SystemTPDeepScan24ImageDrawing";

        public const string SystemTPDNSAdBlock16 = "SystemTPDNSAdBlock16ImageDrawing";

        public const string SystemTPDNSAdBlock24 = "SystemTPDNSAdBlock24ImageDrawing";

        public const string SystemTPFileScan16 = "SystemTPFileScan16ImageDrawing";

        public const string SystemTPFileScan24 = "SystemTPFileScan24ImageDrawing";

        public const string SystemTPWebTracking16 = "SystemTPWebTracking16ImageDrawing";

        public const string SystemTPWebTracking24 = "SystemTPWebTracking24ImageDrawing";

        public const string SystemTPVulnerabilitiesDetected24 = "SystemTPVulnerabilitiesDetected24ImageDrawing";

        public const string SystemTPWebProtection24 = "SystemTPWebProtection24ImageDrawing";

        public const string SystemTPFileProtection24 = "SystemTPFileProtection24ImageDrawing";

        public const string SystemTPPreemptiveScan24 = "SystemTPPreemptiveScan24ImageDrawing";

        public const string SystemTPScamDetection24 = "SystemTPScamDetection24ImageDrawing";

        public const string SystemTPInsecureWeb24 = "SystemTPInsecureWeb24ImageDrawing";

        public const string SystemTPAntiMalware24 = "SystemTPAntiMalware24ImageDrawing";

        public const string SystemTPCalendar24 = "SystemTPCalendar24ImageDrawing";

        public const string SystemTPVulnerabilityScanner24 = "SystemTPVulnerabilityScanner24ImageDrawing";

        public const string SystemTPMalwareScanner24 = "SystemTPMalwareScanner24ImageDrawing";

        public const string SystemTPCloudBasedThreatDetection24 = "SystemTPCloudBasedThreatDetection24ImageDrawing";

        public const string SystemTPAdvancedBrowsingProtection24 = "SystemTPAdvancedBrowsingProtection24ImageDrawing";

        public const string SystemTPMaliciousWebsiteBlocker24 = "SystemTPMaliciousWebsiteBlocker24ImageDrawing";

        public const string SystemTPScamAndFraudAlert24 = "SystemTPScamAndFraudAlert24ImageDrawing";

        public const string SystemTPSearchSafety24 = "SystemTPSearchSafety24ImageDrawing";

        public const string SystemTPDnsFiltering24 = "SystemTPDnsFiltering24ImageDrawing";

        public const string SystemTPAdAndTrackerBlocker24 = "SystemTPAdAndTrackerBlocker24ImageDrawing";

        /// <summary>
        /// Ad and tracker names appear in several forms, among them AdAndTrackerBlocker, AdBlocker,
        /// TrackerBlocker and, later, AdsAndTrackers. Each is its own key, so matching on a partial
        /// word such as "Tracker" selects several of them.
        /// </summary>
        public const string SystemTPAdBlocker24 = "SystemTPAdBlocker24ImageDrawing";

        public const string SystemTPTrackerBlocker24 = "SystemTPTrackerBlocker24ImageDrawing";

        public const string SystemTPUrlCleaner24 = "SystemTPUrlCleaner24ImageDrawing";

        public const string SystemTPCryptoWalletAddressChecker24 = "SystemTPCryptoWalletAddressChecker24ImageDrawing";

        public const string SystemTPHijackedSessionAlert24 = "SystemTPHijackedSessionAlert24ImageDrawing";

        public const string SystemTPEmailProtection24 = "SystemTPEmailProtection24ImageDrawing";

        public const string SystemTrash16 = "SystemTrash16ImageDrawing";

        public const string SystemTrash24 = "SystemTrash24ImageDrawing";

        /// <summary>
        /// This key has a one-letter name part between "System" and the number, and its value is
        /// "SystemX16ImageDrawing". The postfix still follows the number, as in every other System
        /// key.
        /// </summary>
        public const string SystemX16 = "SystemX16ImageDrawing";

        public const string SystemX24 = "SystemX24ImageDrawing";

        public const string SystemUnlocked16 = "SystemUnlocked16ImageDrawing";

        public const string SystemUnlocked24 = "SystemUnlocked24ImageDrawing";

        public const string SystemUNNAMED16 = "SystemUNNAMED16ImageDrawing";

        public const string SystemUNNAMED24 = "SystemUNNAMED24ImageDrawing";

        public const string SystemUser16 = "SystemUser16ImageDrawing";

        /// <summary>
        /// Like the triangle set, the virus set has v2 keys at 16, 24 and 32 but plain keys only at
        /// 16 and 24. So 32 is reachable only through SystemVirus32v2.
        /// </summary>
        public const string SystemVirus16 = "SystemVirus16ImageDrawing";

        public const string SystemVirus16v2 = "SystemVirus16v2ImageDrawing";

        public const string SystemVirus24 = "SystemVirus24ImageDrawing";

        public const string SystemVirus24v2 = "SystemVirus24v2ImageDrawing";

        public const string SystemVirus32v2 = "SystemVirus32v2ImageDrawing";

        public const string SystemVPNProtocol24 = "SystemVPNProtocol24ImageDrawing";

        public const string SystemWhatsapp16 = "SystemWhatsapp16ImageDrawing";

        public const string SystemWhatsapp24 = "SystemWhatsapp24ImageDrawing";

        public const string SystemWifi16 = "SystemWifi16ImageDrawing";

        public const string SystemWifiOff16 = "SystemWifiOff16ImageDrawing";

        public const string SystemWindowsStartup16 = "SystemWindowsStartup16ImageDrawing";

        public const string SystemWindowsStartup24 = "SystemWindowsStartup24ImageDrawing";

        public const string SystemHome32 = "SystemHome32ImageDrawing";

        public const string SystemHome24 = "SystemHome24ImageDrawing";

        public const string SystemHome16 = "SystemHome16ImageDrawing";

        /// <summary>
        /// Filled variants add "Filled" to the name before the number rather than using a v suffix.
        /// The key is "SystemHomeFilled24ImageDrawing", and there is no filled key with the number
        /// 32.
        /// </summary>
        public const string SystemHomeFilled24 = "SystemHomeFilled24ImageDrawing";

        public const string SystemHomeFilled16 = "SystemHomeFilled16ImageDrawing";

        public const string SystemRoutingOff24 = "SystemRoutingOff24ImageDrawing";

        public const string SystemRoutingOff16 = "SystemRoutingOff16ImageDrawing";

        public const string SystemBrowser16 = "SystemBrowser16ImageDrawing";

        public const string SystemBrowser24 = "SystemBrowser24ImageDrawing";

        public const string SystemBulletpoint16 = "SystemBulletpoint16ImageDrawing";

        public const string SystemBulletpoint24 = "SystemBulletpoint24ImageDrawing";

        /// <summary>
        /// As with the onion keys, the plain keys use "DedicatedIP" and the suffixed ones use
        /// "DedicatedIp" followed by "V2". "SystemDedicatedIP16ImageDrawing" and
        /// "SystemDedicatedIp16V2ImageDrawing" differ in more than the suffix, so each must be
        /// referenced by its own field.
        /// </summary>
        public const string SystemDedicatedIP16 = "SystemDedicatedIP16ImageDrawing";

        public const string SystemDedicatedIP24 = "SystemDedicatedIP24ImageDrawing";

        public const string SystemDedicatedIP32 = "SystemDedicatedIP32ImageDrawing";

        public const string SystemDedicatedIp16V2 = "SystemDedicatedIp16V2ImageDrawing";

        public const string SystemDedicatedIp24V2 = "SystemDedicatedIp24V2ImageDrawing";

        public const string SystemDedicatedIp32V2 = "SystemDedicatedIp32V2ImageDrawing";

        public const string SystemDedicatedServer16 = "SystemDedicatedServer16ImageDrawing";

        public const string SystemDedicatedServer24 = "SystemDedicatedServer24ImageDrawing";

        public const string SystemDedicatedServer32 = "SystemDedicatedServer32ImageDrawing";

        public const string SystemDoubleVPN16 = "SystemDoubleVPN16ImageDrawing";

        public const string SystemDoubleVPN24 = "SystemDoubleVPN24ImageDrawing";

        public const string SystemDoubleVPN32 = "SystemDoubleVPN32ImageDrawing";

        public const string SystemDoubleVpn16V2 = "SystemDoubleVpn16V2ImageDrawing";

        public const string SystemDoubleVpn24V2 = "SystemDoubleVpn24V2ImageDrawing";

        public const string SystemDoubleVpn32V2 = "SystemDoubleVpn32V2ImageDrawing";

        public const string SystemObfuscatedVpn16 = "SystemObfuscatedVpn16ImageDrawing";

        public const string SystemObfuscatedVpn24 = "SystemObfuscatedVpn24ImageDrawing";

        public const string SystemObfuscatedVpn32 = "SystemObfuscatedVpn32ImageDrawing";

        public const string SystemMeldetrato16 = "SystemMeldetrato16ImageDrawing";

        public const string SystemMeldetrato24 = "SystemMeldetrato24ImageDrawing";

        public const string SystemMeldetrato32 = "SystemMeldetrato32ImageDrawing";

        public const string SystemMinimizedApp16 = "SystemMinimizedApp16ImageDrawing";

        public const string SystemMinimizedApp24 = "SystemMinimizedApp24ImageDrawing";

        public const string SystemMinimizedApp16v2 = "SystemMinimizedApp16v2ImageDrawing";

        public const string SystemMinimizedApp24v2 = "SystemMinimizedApp24v2ImageDrawing";

        public const string SystemQR16 = "SystemQR16ImageDrawing";

        public const string SystemQR24 = "SystemQR24ImageDrawing";

        public const string SystemSubscription16 = "SystemSubscription16ImageDrawing";

        public const string SystemSubscription24 = "SystemSubscription24ImageDrawing";

        public const string SystemToastNotification16 = "SystemToastNotification16ImageDrawing";

        public const string SystemToastNotification24 = "SystemToastNotification24ImageDrawing";

        public const string SystemVPNProtocol16 = "SystemVPNProtocol16ImageDrawing";

        public const string SystemBackgroundProcess16 = "SystemBackgroundProcess16ImageDrawing";

        public const string SystemBackgroundProcess24 = "SystemBackgroundProcess24ImageDrawing";

        /// <summary>
        /// CheckCircle, CloseCircle and BlockCircle follow the same name, number and postfix
        /// pattern. SystemCheckCircle16 is not a form of SystemCheck16, because the longer name
        /// produces a different string.
        /// </summary>
        public const string SystemCheckCircle16 = "SystemCheckCircle16ImageDrawing";

        public const string SystemCheckCircle24 = "SystemCheckCircle24ImageDrawing";

        public const string SystemCloseCircle16 = "SystemCloseCircle16ImageDrawing";

        public const string SystemCloseCircle24 = "SystemCloseCircle24ImageDrawing";

        public const string SystemBlockCircle16 = "SystemBlockCircle16ImageDrawing";

        public const string SystemBlockCircle24 = "SystemBlockCircle24ImageDrawing";

        public const string SystemFolder16 = "SystemFolder16ImageDrawing";

        public const string SystemFolder24 = "SystemFolder24ImageDrawing";

        /// <summary>
        /// These IP keys use a lowercase "v2" and also have a 32 form, while the unsuffixed
        /// SystemIP keys above stop at 24. For example, "SystemIP32v2ImageDrawing" has no plain
        /// counterpart.
        /// </summary>
        public const string SystemIP16v2 = "SystemIP16v2ImageDrawing";

        public const string SystemIP24v2 = "SystemIP24v2ImageDrawing";

        public const string SystemIP32v2 = "SystemIP32v2ImageDrawing";

        public const string SystemStarEmpty16 = "SystemStarEmpty16ImageDrawing";

        public const string SystemStarEmpty24 = "SystemStarEmpty24ImageDrawing";

        public const string SystemStarFilled16 = "SystemStarFilled16ImageDrawing";

        public const string SystemStarFilled24 = "SystemStarFilled24ImageDrawing";

        /// <summary>
        /// This TP key exists only with the number 32 in this class. A caller asking for a 16 or 24
        /// shield key has no field to use.
        /// </summary>
        public const string SystemTPShield32 = "SystemTPShield32ImageDrawing";

        public const string SystemTPAdsAndTrackers24 = "SystemTPAdsAndTrackers24ImageDrawing";

        /// <summary>
        /// SystemTPArrowRight16 and SystemArrowRight16 are different strings,
        /// "SystemTPArrowRight16ImageDrawing" against "SystemArrowRight16ImageDrawing". Both exist,
        /// so the TP form is never reached by accident through the plain one.
        /// </summary>
        public const string SystemTPArrowRight16 = "SystemTPArrowRight16ImageDrawing";

        public const string SystemTPSettings16 = "SystemTPSettings16ImageDrawing";

        public const string SystemTPSettings24 = "SystemTPSettings24ImageDrawing";

        public const string SystemTPUrlTrim16 = "SystemTPUrlTrim16ImageDrawing";

        public const string SystemTPUrlTrim24 = "SystemTPUrlTrim24ImageDrawing";

        public const string SystemTPWhitelisted16 = "SystemTPWhitelisted16ImageDrawing";

        public const string SystemTPWhitelisted24 = "SystemTPWhitelisted24ImageDrawing";

        public const string SystemTPCookieConsentHider16 = "SystemTPCookieConsentHider16ImageDrawing";

        public const string SystemTPCookieConsentHider24 = "SystemTPCookieConsentHider24ImageDrawing";

        /// <summary>
        /// There are four connection keys and four routing keys, all at 24, named by a direction
        /// word: Incoming, Outgoing, InOut or Disabled. Nothing here maps a direction state to a
        /// key, so a caller must supply each of the four cases itself.
        /// </summary>
        public const string SystemIncomingConnection24 = "SystemIncomingConnection24ImageDrawing";

        public const string SystemOutgoingConnection24 = "SystemOutgoingConnection24ImageDrawing";

        public const string SystemInOutConnection24 = "SystemInOutConnection24ImageDrawing";

        public const string SystemDisabledConnection24 = "SystemDisabledConnection24ImageDrawing";

        public const string SystemIncomingRouting24 = "SystemIncomingRouting24ImageDrawing";

        public const string SystemOutgoingRouting24 = "SystemOutgoingRouting24ImageDrawing";

        public const string SystemInOutRouting24 = "SystemInOutRouting24ImageDrawing";

        public const string SystemDisabledRouting24 = "SystemDisabledRouting24ImageDrawing";

        public const string SystemCamera16 = "SystemCamera16ImageDrawing";

        public const string SystemCamera24 = "SystemCamera24ImageDrawing";

        public const string SystemDevices16v2 = "SystemDevices16v2ImageDrawing";

        public const string SystemDevices24v2 = "SystemDevices24v2ImageDrawing";

        public const string SystemMicrophon16 = "SystemMicrophon16ImageDrawing";

        public const string SystemMicrophon24 = "SystemMicrophon24ImageDrawing";

        public const string SystemTv16 = "SystemTv16ImageDrawing";

        public const string SystemTv24 = "SystemTv24ImageDrawing";

        /// <summary>
        /// The help-circle set has six keys: 16, 16v2, 24, 24v2, 32v2 and 24v3. As with the virus
        /// and triangle sets, 32 exists only in a suffixed form.
        /// </summary>
        public const string SystemHelpCircle16 = "SystemHelpCircle16ImageDrawing";

        public const string SystemHelpCircle16v2 = "SystemHelpCircle16v2ImageDrawing";

        public const string SystemHelpCircle24 = "SystemHelpCircle24ImageDrawing";

        public const string SystemHelpCircle24v2 = "SystemHelpCircle24v2ImageDrawing";

        public const string SystemHelpCircle32v2 = "SystemHelpCircle32v2ImageDrawing";

        public const string SystemHelpCircle24v3 = "SystemHelpCircle24v3ImageDrawing";

        /// <summary>
        /// This key and NotificationGlobe24 below contain the same words but differ in the leading
        /// "System". They are two keys: "SystemNotificationGlobe24ImageDrawing" and
        /// "NotificationGlobe24ImageDrawing".
        /// </summary>
        public const string SystemNotificationGlobe24 = "SystemNotificationGlobe24ImageDrawing";

        public const string SystemNotificationGlobe16 = "SystemNotificationGlobe16ImageDrawing";

        public const string SystemUserWindows24 = "SystemUserWindows24ImageDrawing";

        public const string SystemUserWindows16 = "SystemUserWindows16ImageDrawing";

        public const string SystemAttach24 = "SystemAttach24ImageDrawing";

        public const string SystemAttach16 = "SystemAttach16ImageDrawing";

        /// <summary>
        /// Download has a v2 key at 24 only. Appending "v2" to SystemDownload16's name gives a
        /// string that no field here holds.
        /// </summary>
        public const string SystemDownload24 = "SystemDownload24ImageDrawing";

        public const string SystemDownload24v2 = "SystemDownload24v2ImageDrawing";

        public const string SystemDownload16 = "SystemDownload16ImageDrawing";

        public const string SystemHistory16 = "SystemHistory16ImageDrawing";

        public const string SystemHistory16v2 = "SystemHistory16v2ImageDrawing";

        public const string SystemHistory24v2 = "SystemHistory24v2ImageDrawing";

        public const string SystemDoubleExtension24 = "SystemDoubleExtension24ImageDrawing";

        public const string SystemDoubleExtension16 = "SystemDoubleExtension16ImageDrawing";

        public const string SystemExtension16 = "SystemExtension16ImageDrawing";

        public const string SystemExtension24 = "SystemExtension24ImageDrawing";

        /// <summary>
        /// Notification keys start with "Notification" instead of "System". Where both forms exist,
        /// replacing the leading "System" turns one value into the other, for example SystemBell24
        /// into NotificationBell24.
        /// </summary>
        public const string NotificationGlobe24 = "NotificationGlobe24ImageDrawing";

        public const string NotificationGlobe16 = "NotificationGlobe16ImageDrawing";

        public const string NotificationTP24 = "NotificationTP24ImageDrawing";

        public const string NotificationTP16 = "NotificationTP16ImageDrawing";

        public const string NotificationTPPro24 = "NotificationTPPro24ImageDrawing";

        public const string NotificationTPPro16 = "NotificationTPPro16ImageDrawing";

        public const string NotificationTPVulnerabilitiesDetected24 = "NotificationTPVulnerabilitiesDetected24ImageDrawing";

        public const string NotificationMeshnet24 = "NotificationMeshnet24ImageDrawing";

        public const string NotificationMeshnet16 = "NotificationMeshnet16ImageDrawing";

        public const string NotificationDarkWebMonitor24 = "NotificationDarkWebMonitor24ImageDrawing";

        public const string NotificationDarkWebMonitor24v2 = "NotificationDarkWebMonitor24v2ImageDrawing";

        public const string NotificationDarkWebMonitorPersonalIdentifier24 = "NotificationDarkWebMonitorPersonalIdentifier24ImageDrawing";

        public const string NotificationDarkWebMonitor16 = "NotificationDarkWebMonitor16ImageDrawing";

        public const string NotificationSettings24 = "NotificationSettings24ImageDrawing";

        public const string NotificationSettings16 = "NotificationSettings16ImageDrawing";

        public const string NotificationBell24 = "NotificationBell24ImageDrawing";

        public const string NotificationBell16 = "NotificationBell16ImageDrawing";

        public const string NotificationUser24 = "NotificationUser24ImageDrawing";

        public const string NotificationUser16 = "NotificationUser16ImageDrawing";

        public const string NotificationDevices24 = "NotificationDevices24ImageDrawing";

        public const string NotificationDevices16 = "NotificationDevices16ImageDrawing";

        public const string NotificationPhoneAndroid24 = "NotificationPhoneAndroid24ImageDrawing";

        public const string NotificationPhoneAndroid16 = "NotificationPhoneAndroid16ImageDrawing";

        public const string NotificationPhoneApple24 = "NotificationPhoneApple24ImageDrawing";

        public const string NotificationPhoneApple16 = "NotificationPhoneApple16ImageDrawing";

        public const string NotificationTabletAndroid24 = "NotificationTabletAndroid24ImageDrawing";

        public const string NotificationTabletAndroid16 = "NotificationTabletAndroid16ImageDrawing";

        public const string NotificationTabletApple24 = "NotificationTabletApple24ImageDrawing";

        public const string NotificationTabletApple16 = "NotificationTabletApple16ImageDrawing";

        /// <summary>
        /// The notification laptop keys use "LaptopWin", while the System keys use "LaptopWindows".
        /// Replacing "System" with "Notification" in "SystemLaptopWindows24ImageDrawing" therefore
        /// gives "NotificationLaptopWindows24ImageDrawing", which no field here holds.
        /// </summary>
        public const string NotificationLaptopWin24 = "NotificationLaptopWin24ImageDrawing";

        public const string NotificationLaptopWin16 = "NotificationLaptopWin16ImageDrawing";

        public const string NotificationLaptopApple24 = "NotificationLaptopApple24ImageDrawing";

        public const string NotificationLaptopApple16 = "NotificationLaptopApple16ImageDrawing";

        public const string NotificationLaptopLinux24 = "NotificationLaptopLinux24ImageDrawing";

        public const string NotificationLaptopLinux16 = "NotificationLaptopLinux16ImageDrawing";

        public const string NotificationDownload24 = "NotificationDownload24ImageDrawing";

        public const string NotificationDownload16 = "NotificationDownload16ImageDrawing";

        /// <summary>
        /// Here "System" comes after "Notification", so this value does not begin with "System",
        /// and grouping keys by a leading "System" leaves it out.
        /// </summary>
        public const string NotificationSystemSettings16 = "NotificationSystemSettings16ImageDrawing";

        public const string NotificationSystemSettings24 = "NotificationSystemSettings24ImageDrawing";

        public const string NotificationMeshnetAndroidTv24 = "NotificationMeshnetAndroidTv24ImageDrawing";

        public const string NotificationMeshnetAndroidTv16 = "NotificationMeshnetAndroidTv16ImageDrawing";

        public const string NotificationMail24 = "NotificationMail24ImageDrawing";

        public const string NotificationMail16 = "NotificationMail16ImageDrawing";

        public const string NotificationVulnerabilityScanner24 = "NotificationVulnerabilityScanner24ImageDrawing";

        public const string NotificationVulnerabilityScanner16 = "NotificationVulnerabilityScanner16ImageDrawing";

        /// <summary>
        /// Status keys combine a category word (Share, Network, Connection or Routing), a direction
        /// word (Both, In, Out or Off) and the number 32, and some add v2, Offline or both, in that
        /// order before the postfix. An example is
        /// "SystemMeshnetStatusShareIn32v2OfflineImageDrawing". Building a key from state must
        /// follow that order and casing.
        /// </summary>
        public const string SystemMeshnetStatusShareBoth32 = "SystemMeshnetStatusShareBoth32ImageDrawing";

        public const string SystemMeshnetStatusShareIn32 = "SystemMeshnetStatusShareIn32ImageDrawing";

        public const string SystemMeshnetStatusShareOut32 = "SystemMeshnetStatusShareOut32ImageDrawing";

        public const string SystemMeshnetStatusShareOff32 = "SystemMeshnetStatusShareOff32ImageDrawing";

        /// <summary>
        /// Share is the only status category with v2 keys. Its Offline forms come after v2, whereas
        /// Connection and Routing put Offline directly after 32, as in
        /// "SystemMeshnetStatusConnectionIn32OfflineImageDrawing".
        /// </summary>
        public const string SystemMeshnetStatusShareBoth32v2 = "SystemMeshnetStatusShareBoth32v2ImageDrawing";

        public const string SystemMeshnetStatusShareIn32v2 = "SystemMeshnetStatusShareIn32v2ImageDrawing";

        public const string SystemMeshnetStatusShareOut32v2 = "SystemMeshnetStatusShareOut32v2ImageDrawing";

        public const string SystemMeshnetStatusShareOff32v2 = "SystemMeshnetStatusShareOff32v2ImageDrawing";

        public const string SystemMeshnetStatusShareIn32v2Offline = "SystemMeshnetStatusShareIn32v2OfflineImageDrawing";

        public const string SystemMeshnetStatusShareOut32v2Offline = "SystemMeshnetStatusShareOut32v2OfflineImageDrawing";

        public const string SystemMeshnetStatusShareOff32v2Offline = "SystemMeshnetStatusShareOff32v2OfflineImageDrawing";

        public const string SystemMeshnetStatusShareBoth32v2Offline = "SystemMeshnetStatusShareBoth32v2OfflineImageDrawing";

        /// <summary>
        /// Network has no Offline forms. Adding Offline for every category would produce a key such
        /// as "SystemMeshnetStatusNetworkIn32OfflineImageDrawing", which no field here defines.
        /// </summary>
        public const string SystemMeshnetStatusNetworkOff32 = "SystemMeshnetStatusNetworkOff32ImageDrawing";

        public const string SystemMeshnetStatusNetworkIn32 = "SystemMeshnetStatusNetworkIn32ImageDrawing";

        public const string SystemMeshnetStatusNetworkOut32 = "SystemMeshnetStatusNetworkOut32ImageDrawing";

        public const string SystemMeshnetStatusNetworkBoth32 = "SystemMeshnetStatusNetworkBoth32ImageDrawing";

        public const string SystemMeshnetStatusConnectionOff32 = "SystemMeshnetStatusConnectionOff32ImageDrawing";

        public const string SystemMeshnetStatusConnectionIn32 = "SystemMeshnetStatusConnectionIn32ImageDrawing";

        public const string SystemMeshnetStatusConnectionOut32 = "SystemMeshnetStatusConnectionOut32ImageDrawing";

        public const string SystemMeshnetStatusConnectionBoth32 = "SystemMeshnetStatusConnectionBoth32ImageDrawing";

        public const string SystemMeshnetStatusConnectionOff32Offline = "SystemMeshnetStatusConnectionOff32OfflineImageDrawing";

        public const string SystemMeshnetStatusConnectionIn32Offline = "SystemMeshnetStatusConnectionIn32OfflineImageDrawing";

        public const string SystemMeshnetStatusConnectionOut32Offline = "SystemMeshnetStatusConnectionOut32OfflineImageDrawing";

        public const string SystemMeshnetStatusConnectionBoth32Offline = "SystemMeshnetStatusConnectionBoth32OfflineImageDrawing";

        public const string SystemMeshnetStatusRoutingOff32 = "SystemMeshnetStatusRoutingOff32ImageDrawing";

        public const string SystemMeshnetStatusRoutingIn32 = "SystemMeshnetStatusRoutingIn32ImageDrawing";

        public const string SystemMeshnetStatusRoutingOut32 = "SystemMeshnetStatusRoutingOut32ImageDrawing";

        public const string SystemMeshnetStatusRoutingBoth32 = "SystemMeshnetStatusRoutingBoth32ImageDrawing";

        public const string SystemMeshnetStatusRoutingOff32Offline = "SystemMeshnetStatusRoutingOff32OfflineImageDrawing";

        public const string SystemMeshnetStatusRoutingIn32Offline = "SystemMeshnetStatusRoutingIn32OfflineImageDrawing";

        public const string SystemMeshnetStatusRoutingOut32Offline = "SystemMeshnetStatusRoutingOut32OfflineImageDrawing";

        public const string SystemMeshnetStatusRoutingBoth32Offline = "SystemMeshnetStatusRoutingBoth32OfflineImageDrawing";

        /// <summary>
        /// These three 24 keys have no direction word, so they cannot be built with the
        /// category-and-direction scheme used by the 32 status keys above.
        /// </summary>
        public const string SystemMeshnetStatusConnection24 = "SystemMeshnetStatusConnection24ImageDrawing";

        public const string SystemMeshnetStatusCombo24 = "SystemMeshnetStatusCombo24ImageDrawing";

        public const string SystemMeshnetStatusLocalNetwork24 = "SystemMeshnetStatusLocalNetwork24ImageDrawing";

        public const string SystemMeshneLocalAccessBoth32 = "SystemMeshneLocalAccessBoth32ImageDrawing";

        public const string SystemMeshneLocalAccessOut32 = "SystemMeshneLocalAccessOut32ImageDrawing";

        public const string SystemMeshneLocalAccessIn32 = "SystemMeshneLocalAccessIn32ImageDrawing";

        public const string SystemMeshneLocalAccessOff32 = "SystemMeshneLocalAccessOff32ImageDrawing";

        public const string SystemMeshnetLocalAccess24 = "SystemMeshnetLocalAccess24ImageDrawing";

        public const string SystemMeshnetLocalAccess16 = "SystemMeshnetLocalAccess16ImageDrawing";

        public const string SystemMeshnetRemoteAccess24 = "SystemMeshnetRemoteAccess24ImageDrawing";

        public const string SystemMeshnetRemoteAccess16 = "SystemMeshnetRemoteAccess16ImageDrawing";

        public const string SystemMeshnetSession24 = "SystemMeshnetSession24ImageDrawing";

        public const string SystemMeshnetSession16 = "SystemMeshnetSession16ImageDrawing";

        public const string SystemMeshnetAndroidTv16 = "SystemMeshnetAndroidTv16ImageDrawing";

        public const string SystemMeshnetAndroidTv24 = "SystemMeshnetAndroidTv24ImageDrawing";

        /// <summary>
        /// Fill and Off extend the name before the number, like the HomeFilled keys.
        /// "SystemMeshnetOff16ImageDrawing" is a key of its own, not a state applied to
        /// SystemMeshnet16.
        /// </summary>
        public const string SystemMeshnetFill16 = "SystemMeshnetFill16ImageDrawing";

        public const string SystemMeshnetFill24 = "SystemMeshnetFill24ImageDrawing";

        public const string SystemMeshnetOff16 = "SystemMeshnetOff16ImageDrawing";

        public const string SystemMeshnetOff24 = "SystemMeshnetOff24ImageDrawing";

        /// <summary>
        /// This key comes in three numbers: 16, 24 and 32. Each is a separate constant, so using
        /// another number means choosing another field.
        /// </summary>
        public const string SystemPostQuantumEncryption16 = "SystemPostQuantumEncryption16ImageDrawing";

        public const string SystemPostQuantumEncryption24 = "SystemPostQuantumEncryption24ImageDrawing";

        public const string SystemPostQuantumEncryption32 = "SystemPostQuantumEncryption32ImageDrawing";

        /// <summary>
        /// The file-type keys (Archive, DocumentFile, Movie, Music and ProgramFile) each have a 24
        /// key and a 16 key declared in that order. No other number is defined for them.
        /// </summary>
        public const string SystemArchive24 = "SystemArchive24ImageDrawing";

        public const string SystemArchive16 = "SystemArchive16ImageDrawing";

        public const string SystemDocumentFile24 = "SystemDocumentFile24ImageDrawing";

        public const string SystemDocumentFile16 = "SystemDocumentFile16ImageDrawing";

        public const string SystemMovie24 = "SystemMovie24ImageDrawing";

        public const string SystemMovie16 = "SystemMovie16ImageDrawing";

        public const string SystemMusic24 = "SystemMusic24ImageDrawing";

        public const string SystemMusic16 = "SystemMusic16ImageDrawing";

        public const string SystemProgramFile24 = "SystemProgramFile24ImageDrawing";

        public const string SystemProgramFile16 = "SystemProgramFile16ImageDrawing";

        /// <summary>
        /// File sharing has both a System pair and a Notification pair, each at 16 and 24. Here the
        /// prefix swap between "System" and "Notification" does give a defined key.
        /// </summary>
        public const string SystemFileSharing16 = "SystemFileSharing16ImageDrawing";

        public const string SystemFileSharing24 = "SystemFileSharing24ImageDrawing";

        public const string NotificationFileSharing16 = "NotificationFileSharing16ImageDrawing";

        public const string NotificationFileSharing24 = "NotificationFileSharing24ImageDrawing";

        public const string SystemExternalLink16 = "SystemExternalLink16ImageDrawing";

        public const string SystemExternalLink24 = "SystemExternalLink24ImageDrawing";

        /// <summary>
        /// These notification keys drop the "TP" that their System counterparts carry, and one also
        /// drops a word: NotificationScamFraudAlert24 against SystemTPScamAndFraudAlert24.
        /// Replacing the prefix alone cannot turn one into the other.
        /// </summary>
        public const string NotificationMaliciousWebsiteBlocker24 = "NotificationMaliciousWebsiteBlocker24ImageDrawing";

        public const string NotificationScamFraudAlert24 = "NotificationScamFraudAlert24ImageDrawing";

        public const string NotificationAdBlocker24 = "NotificationAdBlocker24ImageDrawing";

        public const string NotificationTrackerBlocker24 = "NotificationTrackerBlocker24ImageDrawing";

        /// <summary>
        /// These add a 32 form for TP names whose 24 forms sit in the TP block above. The 32 and 24
        /// forms are separate constants, not sizes of one entry.
        /// </summary>
        public const string SystemTPAdvancedBrowsingProtection32 = "SystemTPAdvancedBrowsingProtection32ImageDrawing";

        public const string SystemTPAdAndTrackerBlocker32 = "SystemTPAdAndTrackerBlocker32ImageDrawing";

        public const string SystemTPAntiMalware32 = "SystemTPAntiMalware32ImageDrawing";

        /// <summary>
        /// This key uses an uppercase "V2" after 24, while the unsuffixed SystemTPDNSAdBlock24
        /// stays declared above. Both remain valid, and the caller decides which one to request.
        /// </summary>
        public const string SystemTPDNSAdBlock24V2 = "SystemTPDNSAdBlock24V2ImageDrawing";

        /// <summary>
        /// BellOn extends the name, so "SystemBellOn16ImageDrawing" is distinct from
        /// "SystemBell16ImageDrawing", and a prefix search for "SystemBell" returns both pairs.
        /// </summary>
        public const string SystemBellOn16 = "SystemBellOn16ImageDrawing";

        public const string SystemBellOn24 = "SystemBellOn24ImageDrawing";

        public const string SystemCompass16 = "SystemCompass16ImageDrawing";

        public const string SystemCompass24 = "SystemCompass24ImageDrawing";

        public const string SystemUserCheck16 = "SystemUserCheck16ImageDrawing";

        public const string SystemUserCheck24 = "SystemUserCheck24ImageDrawing";

        public const string SystemPrivacyPreferences24 = "SystemPrivacyPreferences24ImageDrawing";

        /// <summary>
        /// These two names have a V2 key only at 16. Their 24 keys exist only unsuffixed, so
        /// appending "V2" to a 24 name yields no defined key.
        /// </summary>
        public const string SystemGlobe16V2 = "SystemGlobe16V2ImageDrawing";

        public const string SystemMeshnet16V2 = "SystemMeshnet16V2ImageDrawing";

        public const string SystemConnectionIssues16 = "SystemConnectionIssues16ImageDrawing";

        public const string SystemConnectionIssues24 = "SystemConnectionIssues24ImageDrawing";

        public const string SystemAutoConnect16V3 = "SystemAutoConnect16V3ImageDrawing";

        public const string SystemAutoConnect24V3 = "SystemAutoConnect24V3ImageDrawing";

        public const string SystemPause16 = "SystemPause16ImageDrawing";

        /// <summary>
        /// From here the keys begin with neither "System" nor "Notification" and end with 24 before
        /// the postfix, as in "AccountSettings24ImageDrawing". KillSwitchSettings24 and
        /// SplitTunnelingSettings24 are distinct from SystemKillSwitch24 and
        /// SystemSplitTunnelingSettings24.
        /// </summary>
        public const string AccountSettings24 = "AccountSettings24ImageDrawing";

        public const string ConnectionSettings24 = "ConnectionSettings24ImageDrawing";

        public const string DiscoverMelranexProducts24 = "DiscoverMelranexProducts24ImageDrawing";

        public const string NotificationDiscoverMelranexProducts24 = "NotificationDiscoverMelranexProducts24ImageDrawing";

        public const string GeneralSettings24 = "GeneralSettings24ImageDrawing";

        public const string KillSwitchSettings24 = "KillSwitchSettings24ImageDrawing";

        public const string ReferAFriend24 = "ReferAFriend24ImageDrawing";

        public const string SplitTunnelingSettings24 = "SplitTunnelingSettings24ImageDrawing";

        public const string TermsAndConditions24 = "TermsAndConditions24ImageDrawing";

        public const string SupportCenter24 = "SupportCenter24ImageDrawing";

        /// <summary>
        /// This key begins with "TP" and not with "SystemTP", so a prefix search for "SystemTP"
        /// leaves it out.
        /// </summary>
        public const string TPAutoDeleteMaliciousFiles24 = "TPAutoDeleteMaliciousFiles24ImageDrawing";

        public const string Saily24 = "Saily24ImageDrawing";

        public const string MelranexProtect24 = "MelranexProtect24ImageDrawing";

        public const string Meldetra16 = "Meldetra16ImageDrawing";

        public const string Meldetra24 = "Meldetra24ImageDrawing";

        /// <summary>
        /// The final key has no number before the postfix, so its value is its name plus
        /// "ImageDrawing" and nothing else. Code that expects digits there must handle this case as
        /// it does the title bar and scroll bar keys.
        /// </summary>
        public const string Trustpilot = "TrustpilotImageDrawing";
    }
}
