/*
 * Exposes a static C# surface over a native library. Each public method forwards exactly one call
 * across the foreign-function boundary and returns the converted result. Every method follows the
 * same path: a converter singleton lowers each argument into its native form, and the shared
 * RustCall helper invokes the named native function, passing it a call-status record by reference.
 * Where the native function returns something, a second converter lifts it back into a C# type.
 * The class holds no fields, so whatever a setter changes lives on the native side, and any
 * required order between calls is set there, not here.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace moose.bridalia;

public static partial class Bridalia {
    /// <summary>
    /// Passes the JSON text to the native configuration function as a plain string. Nothing here
    /// parses or checks it, so malformed or empty JSON reaches the native side exactly as given.
    /// The reply is an optional unsigned integer, which FfiConverterOptionalUInt lifts into uint?:
    /// null when the native side returns no value, otherwise the number.
    /// </summary>
    public static uint? SetConfig(string json) {
        // The Lower call sits inside the lambda, so the argument is converted only when RustCall
        // runs the lambda, after the status record exists, rather than before the helper is
        // entered. The same ordering holds for every wrapper below.
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_config(FfiConverterString.INSTANCE.Lower(json), ref _status)));
    }
    /// <summary>
    /// The setters from here through SetContextUserBridaliaSubscriptionHistory share one shape: one
    /// value, lowered by the converter for its C# type, sent to one named native symbol, with the
    /// reply lifted to uint?. The native symbol name is the only thing that ties each wrapper to
    /// its context field, so renaming either side breaks that link.
    /// </summary>
    public static uint? SetContextDeviceDesktopenvironment(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_desktopenvironment(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The string goes through the string converter unchanged. An empty string is still lowered and
    /// sent, because nothing here checks its length or content.
    /// </summary>
    public static uint? SetContextDeviceFp(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_fp(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The flag is lowered by FfiConverterBoolean. Both true and false make the same native call,
    /// so there is no separate call for clearing the field.
    /// </summary>
    public static uint? SetContextDeviceIsdataabuser(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_isdataabuser(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// City, country and region are three independent native calls. Setting one does nothing to the
    /// other two here, so a caller that wants all three set must make three calls and gets three
    /// separate uint? results.
    /// </summary>
    public static uint? SetContextDeviceLocationCity(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_location_city(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextDeviceLocationCountry(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_location_country(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextDeviceLocationRegion(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_location_region(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextDeviceModel(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_model(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The operating system value is sent as free text. Nothing here restricts it to a fixed set of
    /// values.
    /// </summary>
    public static uint? SetContextDeviceOs(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_os(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// Takes a signed 32-bit int, so the values it can carry run from -2,147,483,648 to
    /// 2,147,483,647, and no unit conversion happens here. Example: 8192 is lowered by
    /// FfiConverterInt32 as 8192, passed with the status record, and the native reply is lifted to
    /// either null or a uint.
    /// </summary>
    public static uint? SetContextDeviceRamAvailablememory(int value) {
        // FfiConverterInt32 hands the int across as is. Negative numbers are not rejected at this
        // point.
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_ram_availablememory(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextDeviceRamBrand(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_ram_brand(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextDeviceRamModule(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_ram_module(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// Same shape and range as the available-memory setter. The two are separate calls, and nothing
    /// here checks that available memory stays at or below total memory.
    /// </summary>
    public static uint? SetContextDeviceRamTotalmemory(int value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_ram_totalmemory(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// Resolution is sent as one string rather than separate width and height numbers, so its
    /// format is whatever the caller supplies.
    /// </summary>
    public static uint? SetContextDeviceResolution(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_resolution(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The time zone is sent as text with no validation here, so any string, including an empty
    /// one, is forwarded.
    /// </summary>
    public static uint? SetContextDeviceTimezone(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_timezone(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The enum value is lowered by FfiConverterTypeBridaliaDeviceType. The mapping from each enum
    /// member to its native value is done by that converter, not by this method.
    /// </summary>
    public static uint? SetContextDeviceType(BridaliaDeviceType value) {
        // Unlike the string and bool setters, this line relies on a converter specific to
        // BridaliaDeviceType, so the enum and its converter have to agree for the call to carry
        // the intended value.
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_type(FfiConverterTypeBridaliaDeviceType.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaAdoptionMeldetrasetupcomplete(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_adoption_meldetrasetupcomplete(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaAdoptionEvrilixmasterpasswordsetup(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_adoption_evrilixmasterpasswordsetup(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaAdoptionEvrilixusedonce(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_adoption_evrilixusedonce(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaAdoptionRalreramasterpasswordsetup(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_adoption_ralreramasterpasswordsetup(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaAdoptionRalrerausedonce(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_adoption_ralrerausedonce(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaAdoptionNordprotectsetupcomplete(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_adoption_nordprotectsetupcomplete(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// This user-level setter and the device-level SetContextDeviceFp call different native
    /// symbols, so a value set through one is not passed to the other here.
    /// </summary>
    public static uint? SetContextUserBridaliaFp(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_fp(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The activation date is passed as a string. No date parsing or format check happens here, so
    /// the caller decides the format.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateActivationdate(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_activationdate(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateCallprotectionisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_callprotectionisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateDarkwebmonitorproisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_darkwebmonitorproisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateDedicatedserverisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_dedicatedserverisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The country value is forwarded as text. Nothing here ties it to the location setters, which
    /// are separate calls.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateDipcountryactivated(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipcountryactivated(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// Takes an int rather than a bool and lowers it through FfiConverterInt32. Any int, including
    /// negatives or values other than 0 and 1, passes through unchanged.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateDipisactive(int value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipisactive(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateDipisfirstsubscription(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipisfirstsubscription(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// Plan length is text, not a number. Any unit or format in it is left to the caller.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateDipplanlength(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipplanlength(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateDipplantype(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_dipplantype(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// Like Dipisactive, this takes an int instead of a bool, so a caller has to choose the int
    /// encoding. This method adds no mapping from true or false.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateFamilyisactive(int value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_familyisactive(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The count is a signed int, and nothing here rejects a negative count or checks it against
    /// any other field.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateFamilymemberscount(int value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_familymemberscount(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The role enum is lowered by FfiConverterTypeBridaliaFamilyRole, which holds the
    /// enum-to-native mapping. The wrapper itself only forwards the value.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateFamilyrole(BridaliaFamilyRole value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_familyrole(FfiConverterTypeBridaliaFamilyRole.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateFrequencyinterval(int value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_frequencyinterval(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateFrequencyunit(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_frequencyunit(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateMeldetraisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_meldetraisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// This general active flag is separate from the feature-specific active flags around it.
    /// Setting it does not set any of them in this code.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateIsactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_isactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateIsnewcustomer(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_isnewcustomer(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The merchant id is a signed 32-bit int, so ids outside the int range cannot be passed
    /// through this method.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateMerchantid(int value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_merchantid(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateMeshnetisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_meshnetisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateMessageprotectionisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_messageprotectionisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateEvrilixisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_evrilixisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateRalreraisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_ralreraisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateNordprotectisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_nordprotectisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The payment amount is sent as a string, not a number. No rounding, parsing or
    /// culture-specific formatting is applied here, so the caller's text is what crosses.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstatePaymentamount(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentamount(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// Currency, provider and status are plain strings, each sent by its own call. No code here
    /// checks them against one another.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstatePaymentcurrency(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentcurrency(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstatePaymentprovider(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentprovider(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstatePaymentstatus(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_paymentstatus(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstatePlanid(int value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_planid(FfiConverterInt32.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstatePlantype(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_plantype(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The expiry moment is text, with no parsing here. Any comparison with the activation date is
    /// left to the native side.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateServiceexpiresat(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_serviceexpiresat(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The subscription status is free text, distinct from the bool and int active flags above.
    /// Nothing here derives one from another.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateSubscriptionstatus(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_subscriptionstatus(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    public static uint? SetContextUserBridaliaSubscriptionCurrentstateThreatprotectionisactive(bool value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_currentstate_threatprotectionisactive(FfiConverterBoolean.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The whole history is sent as one string in a single call, lowered whole by the string
    /// converter. Any structure inside it is not examined here.
    /// </summary>
    public static uint? SetContextUserBridaliaSubscriptionHistory(string value) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_user_bridalia_subscription_history(FfiConverterString.INSTANCE.Lower(value), ref _status)));
    }
    /// <summary>
    /// The developer-context setters take a path plus a value and return void. RustCall's result is
    /// discarded rather than lifted, so unlike the context setters above, the caller gets no number
    /// back. Each value type has its own method and its own native symbol rather than one
    /// overloaded name.
    /// </summary>
    public static void SetDeveloperEventContextBool(string path, bool value) {
        // Both arguments are lowered inside the lambda, path first and then value, matching the
        // native function's positional parameter order.
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_developer_event_context_bool(FfiConverterString.INSTANCE.Lower(path), FfiConverterBoolean.INSTANCE.Lower(value), ref _status));
    }
    /// <summary>
    /// The value is lowered by FfiConverterFloat as single precision, so a double must be narrowed
    /// by the caller before it reaches this method.
    /// </summary>
    public static void SetDeveloperEventContextFloat(string path, float value) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_developer_event_context_float(FfiConverterString.INSTANCE.Lower(path), FfiConverterFloat.INSTANCE.Lower(value), ref _status));
    }
    /// <summary>
    /// The int variant carries signed 32-bit values. Larger integers belong in
    /// SetDeveloperEventContextLong.
    /// </summary>
    public static void SetDeveloperEventContextInt(string path, int value) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_developer_event_context_int(FfiConverterString.INSTANCE.Lower(path), FfiConverterInt32.INSTANCE.Lower(value), ref _status));
    }
    /// <summary>
    /// FfiConverterInt64 carries the full signed 64-bit range, for values that do not fit in an
    /// int.
    /// </summary>
    public static void SetDeveloperEventContextLong(string path, long value) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_developer_event_context_long(FfiConverterString.INSTANCE.Lower(path), FfiConverterInt64.INSTANCE.Lower(value), ref _status));
    }
    /// <summary>
    /// Path and value both go through the string converter. The two strings are lowered
    /// independently, in argument order.
    /// </summary>
    public static void SetDeveloperEventContextString(string path, string value) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_developer_event_context_string(FfiConverterString.INSTANCE.Lower(path), FfiConverterString.INSTANCE.Lower(value), ref _status));
    }
    /// <summary>
    /// The directory path is forwarded as a string without any existence or permission check here.
    /// The method returns nothing.
    /// </summary>
    public static void SetTemporaryFileDirectory(string path) {
        _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_temporary_file_directory(FfiConverterString.INSTANCE.Lower(path), ref _status));
    }
    /// <summary>
    /// The consent level is lowered by FfiConverterTypeUserConsent, and the native reply is lifted
    /// to uint? in the same way as the context setters.
    /// </summary>
    public static uint? SetConsentLevel(UserConsent consentLevel) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_consent_level(FfiConverterTypeUserConsent.INSTANCE.Lower(consentLevel), ref _status)));
    }
    /// <summary>
    /// The queue size is an unsigned 32-bit value, so a negative size cannot be expressed. Zero is
    /// lowered as zero and sent unchanged.
    /// </summary>
    public static uint? SuspendPersistence(uint queueSize) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_suspend_persistence(FfiConverterUInt32.INSTANCE.Lower(queueSize), ref _status)));
    }
    /// <summary>
    /// The interval is an unsigned 64-bit value, lowered by FfiConverterUInt64. No unit is applied
    /// or converted here.
    /// </summary>
    public static uint? TestOnlySetSelfAnalyticsInterval(ulong interval) {
        return FfiConverterOptionalUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_test_only_set_self_analytics_interval(FfiConverterUInt64.INSTANCE.Lower(interval), ref _status)));
    }
    /// <summary>
    /// The capacity is an unsigned 64-bit value. Unlike the setters above, the reply is lifted by
    /// FfiConverterUInt into a plain uint, so this method never returns null.
    /// </summary>
    public static uint HistorySetCapacityContextApplicationBridaliaConfigCurrentstateActivescreenValue(ulong capacity) {
        // Because the return type is uint rather than uint?, a native reply arrives as a number
        // with no absent case to test for.
        return FfiConverterUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_history_set_capacity_context_application_bridalia_config_currentstate_activescreen_value(FfiConverterUInt64.INSTANCE.Lower(capacity), ref _status)));
    }
    public static uint HistorySetSquashLenContextApplicationBridaliaConfigCurrentstateActivescreenValue(long len) {
        return FfiConverterUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_history_set_squash_len_context_application_bridalia_config_currentstate_activescreen_value(FfiConverterInt64.INSTANCE.Lower(len), ref _status)));
    }
    /// <summary>
    /// Three arguments cross the boundary. The JSON text is lowered as a string. The path list is
    /// lowered whole by FfiConverterSequenceString, keeping its order. The nullable debugJson is
    /// lowered by FfiConverterOptionalString, so null is sent as an absent value rather than as an
    /// empty string. The reply is a plain uint.
    /// </summary>
    public static uint SendDebuggerExceptionhandlingCatchexception(string arbitraryJsonValue, List<string> developerContextPaths, string? debugJson) {
        // Argument order in the lambda must match the native function's positional parameters.
        // Swapping two string arguments would still compile but would send each value to the wrong
        // parameter.
        return FfiConverterUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_debugger_exceptionhandling_catchexception(FfiConverterString.INSTANCE.Lower(arbitraryJsonValue), FfiConverterSequenceString.INSTANCE.Lower(developerContextPaths), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status)));
    }
    /// <summary>
    /// Same argument shape and conversions as the exception-handling sender. The only difference is
    /// the native symbol called.
    /// </summary>
    public static uint SendDebuggerLoggingLog(string arbitraryJsonValue, List<string> developerContextPaths, string? debugJson) {
        return FfiConverterUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_debugger_logging_log(FfiConverterString.INSTANCE.Lower(arbitraryJsonValue), FfiConverterSequenceString.INSTANCE.Lower(developerContextPaths), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status)));
    }
    /// <summary>
    /// EventParams and ApiRequestParams are lowered by their own type-specific converters, which
    /// encode their fields. This method only sequences the two records and the optional debugJson
    /// into one call.
    /// </summary>
    public static uint SendServicequalityApirequestRequestcurrentuser(EventParams eventParams, ApiRequestParams apiRequestParams, string? debugJson) {
        return FfiConverterUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requestcurrentuser(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status)));
    }
    /// <summary>
    /// Adds apiEndpointName between the request parameters and debugJson. Since the native call is
    /// positional, that position must match the native signature, and the endpoint name is lowered
    /// as a plain string with no check that it is non-empty.
    /// </summary>
    public static uint SendServicequalityApirequestRequestservers(EventParams eventParams, ApiRequestParams apiRequestParams, string apiEndpointName, string? debugJson) {
        return FfiConverterUInt.INSTANCE.Lift(_UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requestservers(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(apiEndpointName), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status)));
    }
}
