/*
 * Exposes native functions that unset parts of the user's subscription context as static C#
 * methods. All eleven methods follow one path. A lambda passes a UniFFI status struct by reference
 * to one exported native symbol. _UniffiHelpers.RustCall runs that lambda and handles the status
 * the native side wrote. FfiConverterUInt32 then lifts the raw uint into the C# return value. No
 * managed state is shared and no call order is required here, so any state these calls change
 * lives in the native library.
 */
namespace moose.bridalia
{
    public static partial class Bridalia
    {
        /// <summary>
        /// Clears the protection add-on flag for the first add-on from the user's subscription
        /// context. The method name uses "MelranexProtect" while the native symbol it calls uses
        /// "nordprotect", so search by symbol name rather than method name when tracing this call
        /// into the native library.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMelranexProtectIsActive()
        {
            // The cast gives the lambda the delegate type RustCall expects and fixes the result
            // type to uint; the status goes by ref so the native function writes its outcome into
            // the struct RustCall then reads.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_nordprotect_isactive(ref _status)))));
        }

        /// <summary>
        /// Like every method here it takes no arguments, so what gets unset is decided entirely by
        /// the native side.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentAmount()
        {
            // Native symbols use snake_case segments, so PaymentAmount is found as payment_amount
            // when tracing.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_payment_amount(ref _status)))));
        }

        /// <summary>
        /// Only the symbol's last segment differs from the neighbouring payment methods; the call
        /// pattern is identical.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentCurrency()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_payment_currency(ref _status)))));
        }

        /// <summary>
        /// Maps to the payment_provider symbol.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentProvider()
        {
            // The returned uint is passed through as the native code produced it, so its meaning
            // comes from the native contract.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_payment_provider(ref _status)))));
        }

        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentStatus()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_payment_status(ref _status)))));
        }

        /// <summary>
        /// PlanId maps to plan_id, with the split kept at the capital letter.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePlanId()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_plan_id(ref _status)))));
        }

        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePlanType()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_plan_type(ref _status)))));
        }

        /// <summary>
        /// ServiceExpiresAt maps to service_expiresat; expires and at are joined with no
        /// underscore, so a search for expires_at will miss it.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateServiceExpiresAt()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_service_expiresat(ref _status)))));
        }

        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateSubscriptionStatus()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_subscription_status(ref _status)))));
        }

        /// <summary>
        /// ThreatProtectionIsActive maps to threatprotection_isactive, joining both word pairs
        /// without underscores.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateThreatProtectionIsActive()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_currentstate_threatprotection_isactive(ref _status)))));
        }

        /// <summary>
        /// Unlike the other symbols in this file, its symbol has no currentstate segment and ends
        /// in subscription_history.
        /// </summary>
        public static uint BridaliaUnsetContextUserBridaliaSubscriptionHistory()
        {
            // A failure reported through the status struct is handled inside RustCall before Lift
            // runs.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(((_UniffiHelpers.RustCallFunc<uint>)((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_unset_context_user_bridalia_subscription_history(ref _status)))));
        }
    }
}
