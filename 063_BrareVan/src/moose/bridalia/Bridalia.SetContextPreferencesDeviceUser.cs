/*
 * Sends single context values to native code through a flat set of static setters. The values
 * cover application config preferences, the application name and version, device details, and user
 * adoption and subscription state. Every method takes the same path: it builds a new caller object
 * specific to that method, stores its one argument in the caller's value field, passes the
 * caller's Invoke method as a delegate to _UniffiHelpers.RustCall<uint>, and returns the uint
 * result after running it through FfiConverterUInt32.INSTANCE.Lift. No fields are declared here
 * and no caller object outlives its call, so the methods share no state in this code and nothing
 * here requires calls in any order. Many settings come as a Meta setter taking a string and a
 * Value setter taking a bool or enum; the two halves are separate calls that nothing here ties
 * together.
 */
namespace moose.bridalia
{
    public static partial class Bridalia
    {
        /// <summary>
        /// String half of the post-quantum pair. The argument goes into the caller's value field
        /// exactly as given: this method checks for neither null nor empty text and validates no
        /// format, so an empty string reaches the native call unchanged.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledMeta(string value)
        {
            // A new caller is built on every call rather than cached, so two calls, even from
            // different threads, never write the same value field within this code.
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledMetaRustCallFfi();
            @__caller.value = value;
            // RustCall receives the Invoke method group as a delegate, so the native call runs
            // inside RustCall and not in this method. This method then passes the uint through
            // Lift and returns it without checking it.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of the post-quantum pair. Calling it leaves the Meta string alone, because
        /// that string travels through a different caller type and needs its own call.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledValueRustCallFfi();
            // Because the field is assigned from a bool, only true or false can reach this caller,
            // unlike the int-typed setters further down.
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// String half of the preemptive scanning pair. It follows the post-quantum Meta path, and
        /// only the caller type differs, so removing or renaming that caller type breaks this
        /// method alone.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of preemptive scanning. A call with false is still a native call carrying
        /// false, whereas skipping the call sends nothing, so callers that want the native side to
        /// see false must make the call.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// This is the string half of the protocol pair. The enum half below takes a
        /// BridaliaVpnConnectionProtocol, not a string.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolMeta(string value)
        {
            // The returned uint is the only result this method gives. The method contains no
            // throw, log or retry of its own, so any error handling belongs to RustCall or to
            // whoever reads the returned value.
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolValue(BridaliaVpnConnectionProtocol value)
        {
            // This enum setter uses a caller type distinct from the Meta caller above, so the
            // string half and the enum half reach native code through separate Invoke calls.
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolValueRustCallFfi();
            // The field type matches the public parameter, so adding a member to
            // BridaliaVpnConnectionProtocol needs no change here. The native side must still accept
            // it.
            @__caller.value = value;
            // As in every setter here, the enum argument has no effect on the return path, which
            // is the same RustCall and Lift sequence used for strings and bools.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// String half of the remote access pair, passed as given with no trimming or case change.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledMeta(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of remote access. It has no link to the Meta string, so sending one half
        /// without the other is allowed by this code.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// A lone string setter with no Meta/Value split. City and country are separate calls, so
        /// nothing here checks that the city sent belongs to the country sent through the next
        /// method.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCity(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCityRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCityRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The country text is not normalised before assignment: "DE", "de" and "Germany" all pass
        /// through as distinct strings.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCountry(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCountryRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCountryRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// A C# enum variable can hold any value of its underlying integer type, so a
        /// BridaliaServerGroup cast from an undefined integer is stored in the caller field without
        /// a range check here.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerGroup(BridaliaServerGroup value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerGroupRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerGroupRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// String half of the split tunneling pair, stored unchanged in its own caller type.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledMeta(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of split tunneling. Each call sends only the value given, and earlier calls
        /// leave no state in this code to merge with.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// This is the string half of the technology pair. The typed half below takes a
        /// BridaliaVpnConnectionTechnology.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyMeta(string value)
        {
            // The string is not matched against the member names of
            // BridaliaVpnConnectionTechnology, so the Meta string and the enum sent through the
            // next method can disagree without any error here.
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyValue(BridaliaVpnConnectionTechnology value)
        {
            // The enum argument is copied into the field by assignment; as with the other enum
            // setters, undefined underlying values are not filtered out first.
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// String half of the threat protection lite pair, sent without validation.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of threat protection lite. It is independent of the separate Threatprotection
        /// setters below, each of which uses its own caller type.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The name is spelled "Threatprotection" with a lowercase p, unlike "ThreatProtectionLite"
        /// above, so a case-sensitive search for "ThreatProtection" misses this method and its
        /// Value twin.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMeta(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of the Threatprotection pair; the path and return handling match every other
        /// setter in this class.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// String half of the trackers protection pair, passed through unchanged, with null and
        /// empty text left to the native side.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of trackers protection; sending true and then false makes two separate native
        /// calls, and the second does not undo anything within this code.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// This is the string half of the UI language pair. The typed half takes a
        /// BridaliaUiLanguage rather than a culture string.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta(string value)
        {
            // The string is not parsed as a culture name, so text that no CultureInfo accepts is
            // sent just as a valid tag would be.
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Only members of BridaliaUiLanguage can be passed through this setter, and the enum is not
        /// range-checked here.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageValue(BridaliaUiLanguage value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageValueRustCallFfi();
            // Assignment is the only step between the public parameter and the caller field; no
            // mapping from a culture string to BridaliaUiLanguage happens in this method.
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// String half of the web malware protection pair, stored as given in its caller.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta(string value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMetaRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMetaRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool half of web malware protection. Like the other bool setters, it returns the lifted
        /// uint and keeps nothing locally.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValue(bool value)
        {
            BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValueRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValueRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Sends the application name as free text. Name and version go in two calls, and this code
        /// does not require them to arrive in either order.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaName(string value)
        {
            BridaliaSetContextApplicationBridaliaNameRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaNameRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The version string is not parsed, for example into System.Version, so any text passes
        /// and no format error can arise in this method.
        /// </summary>
        public static uint BridaliaSetContextApplicationBridaliaVersion(string value)
        {
            BridaliaSetContextApplicationBridaliaVersionRustCallFfi @__caller = new BridaliaSetContextApplicationBridaliaVersionRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Device brand as free text; the value is supplied by the caller and not read from the
        /// running system here.
        /// </summary>
        public static uint BridaliaSetContextDeviceBrand(string value)
        {
            BridaliaSetContextDeviceBrandRustCallFfi @__caller = new BridaliaSetContextDeviceBrandRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The CPU architecture is a string rather than an enum and is not derived from runtime
        /// information here, so the caller chooses its spelling.
        /// </summary>
        public static uint BridaliaSetContextDeviceCpuArchitecture(string value)
        {
            BridaliaSetContextDeviceCpuArchitectureRustCallFfi @__caller = new BridaliaSetContextDeviceCpuArchitectureRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The desktop environment is passed as free text; an empty string is sent rather than
        /// skipped.
        /// </summary>
        public static uint BridaliaSetContextDeviceDesktopEnvironment(string value)
        {
            BridaliaSetContextDeviceDesktopEnvironmentRustCallFfi @__caller = new BridaliaSetContextDeviceDesktopEnvironmentRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Device-level setter, kept apart from the user-level Fp setter below. Each writes through
        /// its own caller type, so setting one never sets the other.
        /// </summary>
        public static uint BridaliaSetContextDeviceFp(string value)
        {
            BridaliaSetContextDeviceFpRustCallFfi @__caller = new BridaliaSetContextDeviceFpRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool device flag sent through its own caller; true and false are the only values that
        /// can reach it.
        /// </summary>
        public static uint BridaliaSetContextDeviceIsDataAbuser(bool value)
        {
            BridaliaSetContextDeviceIsDataAbuserRustCallFfi @__caller = new BridaliaSetContextDeviceIsDataAbuserRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// City, country and region of the device go through three separate setters, so any subset
        /// may be sent and nothing here checks that they agree.
        /// </summary>
        public static uint BridaliaSetContextDeviceLocationCity(string value)
        {
            BridaliaSetContextDeviceLocationCityRustCallFfi @__caller = new BridaliaSetContextDeviceLocationCityRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The country is free text and is not checked against the server country preference above,
        /// which travels through a different caller.
        /// </summary>
        public static uint BridaliaSetContextDeviceLocationCountry(string value)
        {
            BridaliaSetContextDeviceLocationCountryRustCallFfi @__caller = new BridaliaSetContextDeviceLocationCountryRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The region string is stored unchanged, with no lookup or normalisation before the native
        /// call.
        /// </summary>
        public static uint BridaliaSetContextDeviceLocationRegion(string value)
        {
            BridaliaSetContextDeviceLocationRegionRustCallFfi @__caller = new BridaliaSetContextDeviceLocationRegionRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Device model as free text, passed through the standard caller path.
        /// </summary>
        public static uint BridaliaSetContextDeviceModel(string value)
        {
            BridaliaSetContextDeviceModelRustCallFfi @__caller = new BridaliaSetContextDeviceModelRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The operating system is given as a string, not detected here, so the caller controls its
        /// format.
        /// </summary>
        public static uint BridaliaSetContextDeviceOs(string value)
        {
            BridaliaSetContextDeviceOsRustCallFfi @__caller = new BridaliaSetContextDeviceOsRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The parameter is a signed int, so amounts above int.MaxValue (2,147,483,647) cannot be
        /// passed, and negative numbers are not rejected. For example, a long of 3,000,000,000 cast
        /// unchecked to int becomes -1,294,967,296 and is sent as that number.
        /// </summary>
        public static uint BridaliaSetContextDeviceRamAvailableMemory(int value)
        {
            BridaliaSetContextDeviceRamAvailableMemoryRustCallFfi @__caller = new BridaliaSetContextDeviceRamAvailableMemoryRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// RAM brand as free text, independent of the RAM module string sent by the next setter.
        /// </summary>
        public static uint BridaliaSetContextDeviceRamBrand(string value)
        {
            BridaliaSetContextDeviceRamBrandRustCallFfi @__caller = new BridaliaSetContextDeviceRamBrandRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// RAM module as free text; an empty string is passed on, not treated as absent.
        /// </summary>
        public static uint BridaliaSetContextDeviceRamModule(string value)
        {
            BridaliaSetContextDeviceRamModuleRustCallFfi @__caller = new BridaliaSetContextDeviceRamModuleRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Same int range as the available memory setter. Available and total go in separate calls,
        /// so nothing here checks that the available amount does not exceed the total.
        /// </summary>
        public static uint BridaliaSetContextDeviceRamTotalMemory(int value)
        {
            BridaliaSetContextDeviceRamTotalMemoryRustCallFfi @__caller = new BridaliaSetContextDeviceRamTotalMemoryRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The resolution is kept as one string, for example "1920x1080", and is not split into
        /// width and height before sending.
        /// </summary>
        public static uint BridaliaSetContextDeviceResolution(string value)
        {
            BridaliaSetContextDeviceResolutionRustCallFfi @__caller = new BridaliaSetContextDeviceResolutionRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The time zone string is not checked against TimeZoneInfo, so an unknown identifier is
        /// sent as readily as a known one.
        /// </summary>
        public static uint BridaliaSetContextDeviceTimeZone(string value)
        {
            BridaliaSetContextDeviceTimeZoneRustCallFfi @__caller = new BridaliaSetContextDeviceTimeZoneRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The device type enum is assigned unchecked, so an undefined underlying value cast to
        /// BridaliaDeviceType reaches the caller as is.
        /// </summary>
        public static uint BridaliaSetContextDeviceType(BridaliaDeviceType value)
        {
            BridaliaSetContextDeviceTypeRustCallFfi @__caller = new BridaliaSetContextDeviceTypeRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Adoption flag for Meldetra setup, a bool sent through its own caller type.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaAdoptionMeldetraSetupComplete(bool value)
        {
            BridaliaSetContextUserBridaliaAdoptionMeldetraSetupCompleteRustCallFfi @__caller = new BridaliaSetContextUserBridaliaAdoptionMeldetraSetupCompleteRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// EvriLix adoption has two flags, master password set up and used once, each sent by its
        /// own call with no dependency between them here.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaAdoptionEvriLixMasterPasswordSetUp(bool value)
        {
            BridaliaSetContextUserBridaliaAdoptionEvriLixMasterPasswordSetUpRustCallFfi @__caller = new BridaliaSetContextUserBridaliaAdoptionEvriLixMasterPasswordSetUpRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The used-once flag can be sent as true even if the master password flag was never sent;
        /// this code does not enforce an order.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaAdoptionEvriLixUsedOnce(bool value)
        {
            BridaliaSetContextUserBridaliaAdoptionEvriLixUsedOnceRustCallFfi @__caller = new BridaliaSetContextUserBridaliaAdoptionEvriLixUsedOnceRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// RalreRa adoption master password flag, following the same two-flag layout as EvriLix.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaAdoptionRalreRaMasterPasswordSetUp(bool value)
        {
            BridaliaSetContextUserBridaliaAdoptionRalreRaMasterPasswordSetUpRustCallFfi @__caller = new BridaliaSetContextUserBridaliaAdoptionRalreRaMasterPasswordSetUpRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// RalreRa used-once flag, independent of the master password flag above.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaAdoptionRalreRaUsedOnce(bool value)
        {
            BridaliaSetContextUserBridaliaAdoptionRalreRaUsedOnceRustCallFfi @__caller = new BridaliaSetContextUserBridaliaAdoptionRalreRaUsedOnceRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Melranex protect setup flag; a bool path identical to the other adoption setters.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaAdoptionMelranexProtectSetupComplete(bool value)
        {
            BridaliaSetContextUserBridaliaAdoptionMelranexProtectSetupCompleteRustCallFfi @__caller = new BridaliaSetContextUserBridaliaAdoptionMelranexProtectSetupCompleteRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// This user-level "Fp" setter is separate from BridaliaSetContextDeviceFp. The two values
        /// go to different native entry points.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaFp(string value)
        {
            BridaliaSetContextUserBridaliaFpRustCallFfi @__caller = new BridaliaSetContextUserBridaliaFpRustCallFfi();
            @__caller.value = value;
            // The two Fp values are never compared or linked in this code, so they may be set to
            // different strings.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The activation date is a string, not a DateTime, so no parsing, time zone conversion or
        /// format check happens before sending.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateActivationDate(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateActivationDateRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateActivationDateRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Per-feature subscription flags such as call protection are bools, unlike the int-typed
        /// Dip and Family active setters below.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateCallProtectionIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateCallProtectionIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateCallProtectionIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Dark web monitor pro active flag, sent on its own with no link to the overall IsActive
        /// setter.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateDarkWebMonitorProIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateDarkWebMonitorProIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateDarkWebMonitorProIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Dedicated server active flag; a false here does not clear any other subscription value.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateDedicatedServerIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateDedicatedServerIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateDedicatedServerIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The country is a free-form string and is not checked against
        /// BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsActive.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipCountryActivated(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipCountryActivatedRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipCountryActivatedRustCallFfi();
            @__caller.value = value;
            // Stored exactly as given, like every other string setter here; an empty country is
            // sent, not skipped.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// This active setter takes an int rather than a bool, so any integer, such as 2 or -1,
        /// passes unchanged; there is no restriction to two values as with the bool setters.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsActive(int value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Bool flag for whether the Dip subscription is the first one, sent independently of the
        /// Dip active setting.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsFirstSubscription(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsFirstSubscriptionRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsFirstSubscriptionRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The Dip plan length is a string, not a number or TimeSpan, so "12" and "1 year" both
        /// pass without parsing.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanLength(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanLengthRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanLengthRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Dip plan type as free text, separate from the general plan type setter near the end.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanType(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanTypeRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanTypeRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Another int-typed active setter; any integer is forwarded with no mapping to true or
        /// false.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyIsActive(int value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// A member count of zero or a negative number is forwarded as is; this method performs no
        /// range check.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyMembersCount(int value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyMembersCountRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyMembersCountRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The family role enum is assigned unchecked, like the other enum setters in this class.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyRole(BridaliaFamilyRole value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyRoleRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyRoleRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Interval and unit are two separate calls. For example, an interval of 1 and a unit of
        /// "month" need both calls, and nothing here pairs them or requires them in a set order.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyInterval(int value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyIntervalRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyIntervalRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The unit is free text, so its spelling is left to the caller.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyUnit(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyUnitRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyUnitRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Meldetra subscription active flag, separate from the Meldetra setup flag above, which
        /// uses a different caller.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeldetraIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeldetraIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeldetraIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Overall subscription active flag. It does not set or clear any per-feature active flag
        /// in this code.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// New customer flag, sent without reference to the first-subscription flag for Dip.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsNewCustomer(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsNewCustomerRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsNewCustomerRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The merchant identifier is a signed int; zero and negative values are not rejected here.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateMerchantId(int value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateMerchantIdRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateMerchantIdRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Meshnet active flag, sent through its own caller with the shared return path.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeshnetIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeshnetIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeshnetIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Message protection active flag, independent of call protection above.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateMessageProtectionIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateMessageProtectionIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateMessageProtectionIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// EvriLix subscription flag, separate from the two EvriLix adoption flags.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateEvriLixIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateEvriLixIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateEvriLixIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// RalreRa subscription flag, separate from the RalreRa adoption flags.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateRalreRaIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateRalreRaIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateRalreRaIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Melranex protect subscription flag, separate from the Melranex setup flag.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateMelranexProtectIsActive(bool value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateMelranexProtectIsActiveRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateMelranexProtectIsActiveRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The amount is a string and is not parsed as a decimal, so "9.99" and "9,99" both pass
        /// unchanged, and culture formatting is left to the caller.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentAmount(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentAmountRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentAmountRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Currency as free text, with no check that it matches the amount or any currency code
        /// list.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentCurrency(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentCurrencyRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentCurrencyRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Payment provider as free text, sent without normalisation.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentProvider(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentProviderRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentProviderRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Payment status as free text; the payment and subscription statuses go through different
        /// callers and are never compared here.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentStatus(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentStatusRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentStatusRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The plan identifier is a signed int, so values outside the int range cannot be passed,
        /// and negatives are forwarded.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanId(int value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanIdRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanIdRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// General plan type as free text, unrelated in this code to the Dip plan type setter.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanType(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanTypeRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanTypeRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// The expiry is a string, not a DateTime, so no check that it falls after the activation
        /// date is made here.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateServiceExpiresAt(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateServiceExpiresAtRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateServiceExpiresAtRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }

        /// <summary>
        /// Subscription status as free text; like every setter here, it returns the lifted uint and
        /// keeps no state after the call.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateSubscriptionStatus(string value)
        {
            BridaliaSetContextUserBridaliaSubscriptionCurrentStateSubscriptionStatusRustCallFfi @__caller = new BridaliaSetContextUserBridaliaSubscriptionCurrentStateSubscriptionStatusRustCallFfi();
            @__caller.value = value;
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall<uint>(@__caller.Invoke));
        }
    }

}
