/*
 * Subscription states, each mapped by EnumMember to the lowercase text used in serialization, with
 * Description repeating it. Values follow declaration order, New being 0 and Paused 14.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Subscriptions
{
    public enum SubscriptionStatus
    {
        /// <summary>
        /// Being first, New is zero, the default.
        /// </summary>
        [Description("new")]
        [EnumMember(Value = "new")]
        New,

        [Description("ready")]
        [EnumMember(Value = "ready")]
        Ready,

        [Description("active")]
        [EnumMember(Value = "active")]
        Active,

        [Description("inactive")]
        [EnumMember(Value = "inactive")]
        Inactive,

        /// <summary>
        /// Spelled Cancelled, matching its text form, unlike PaymentStatus.Canceled.
        /// </summary>
        [Description("cancelled")]
        [EnumMember(Value = "cancelled")]
        Cancelled,

        [Description("error")]
        [EnumMember(Value = "error")]
        Error,

        [Description("expired")]
        [EnumMember(Value = "expired")]
        Expired,

        /// <summary>
        /// Unknown is 7, in the middle of the list, so it is not the default.
        /// </summary>
        [Description("unknown")]
        [EnumMember(Value = "unknown")]
        Unknown,

        [Description("disputed")]
        [EnumMember(Value = "disputed")]
        Disputed,

        [Description("waiting_for_confirmation")]
        [EnumMember(Value = "waiting_for_confirmation")]
        WaitingForConfirmation,

        [Description("confirmation_passed")]
        [EnumMember(Value = "confirmation_passed")]
        ConfirmationPassed,

        [Description("confirmation_failed")]
        [EnumMember(Value = "confirmation_failed")]
        ConfirmationFailed,

        [Description("trial")]
        [EnumMember(Value = "trial")]
        Trial,

        [Description("on_hold")]
        [EnumMember(Value = "on_hold")]
        OnHold,

        /// <summary>
        /// Paused is last, at 14; adding members before it would renumber it.
        /// </summary>
        [Description("paused")]
        [EnumMember(Value = "paused")]
        Paused

    }
}
