/*
 * Payment states, each mapped by EnumMember to the lowercase text used in serialization, with
 * Description repeating that text. Numeric values follow declaration order from zero, so inserting
 * a member shifts every later value; for example Unknown is 18 and Expired is 21.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Payments
{
    public enum PaymentStatus
    {
        /// <summary>
        /// As the first member, Canceled is zero, so a default PaymentStatus reads as Canceled
        /// rather than Unknown. Its text form is cancelled with two l's, so text must be taken from
        /// the attribute, not the member name.
        /// </summary>
        [Description("cancelled")]
        [EnumMember(Value = "cancelled")]
        Canceled,

        [Description("chargeback")]
        [EnumMember(Value = "chargeback")]
        Chargeback,

        [Description("confirmation_failed")]
        [EnumMember(Value = "confirmation_failed")]
        ConfirmationFailed,

        [Description("confirmation_passed")]
        [EnumMember(Value = "confirmation_passed")]
        ConfirmationPassed,

        [Description("declined")]
        [EnumMember(Value = "declined")]
        Declined,

        [Description("disputed")]
        [EnumMember(Value = "disputed")]
        Disputed,

        [Description("authorized")]
        [EnumMember(Value = "authorized")]
        Authorized,

        [Description("done")]
        [EnumMember(Value = "done")]
        Done,

        [Description("error")]
        [EnumMember(Value = "error")]
        Error,

        [Description("new")]
        [EnumMember(Value = "new")]
        New,

        [Description("partially_refunded")]
        [EnumMember(Value = "partially_refunded")]
        PartiallyRefunded,

        [Description("pending")]
        [EnumMember(Value = "pending")]
        Pending,

        [Description("refunded")]
        [EnumMember(Value = "refunded")]
        Refunded,

        [Description("retrying")]
        [EnumMember(Value = "retrying")]
        Retrying,

        [Description("review_failure")]
        [EnumMember(Value = "review_failure")]
        ReviewFailure,

        [Description("review_pending")]
        [EnumMember(Value = "review_pending")]
        ReviewPending,

        [Description("review_success")]
        [EnumMember(Value = "review_success")]
        ReviewSuccess,

        [Description("trial")]
        [EnumMember(Value = "trial")]
        Trial,

        /// <summary>
        /// Unknown sits at 18, after Trial, not first, so it is not the fallback default value.
        /// </summary>
        [Description("unknown")]
        [EnumMember(Value = "unknown")]
        Unknown,

        /// <summary>
        /// The last three members come after Unknown and take values 19 to 21.
        /// </summary>
        [Description("waiting_for_confirmation")]
        [EnumMember(Value = "waiting_for_confirmation")]
        WaitingForConfirmation,

        [Description("on_hold")]
        [EnumMember(Value = "on_hold")]
        OnHold,

        [Description("expired")]
        [EnumMember(Value = "expired")]
        Expired,
    }
}
