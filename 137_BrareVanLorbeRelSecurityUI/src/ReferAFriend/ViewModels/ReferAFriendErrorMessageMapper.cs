/*
 * Maps a numeric error code from the referral lookup to the error message to show. Two specific
 * codes each get their own header, body and analytics name, and any other code, including 0, gets
 * the broken-link fallback.
 */
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.UI.ReferAFriend.ViewModels;

public static class ReferAFriendErrorMessageMapper
{
    public static ReferAFriendErrorMessage GetErrorMessage(int errorCode)
    {
        // A new instance is built on each call, so callers never share one message object.
        return errorCode switch
        {
            908208 => new(TranslationKeys.rf_error_program_unavailable_title, TranslationKeys.rf_error_program_unavailable_message, "refer_a_friend_program_unavailable"),
            908213 => new(TranslationKeys.rf_error_feature_in_progress_title, TranslationKeys.rf_error_feature_in_progress_message, "refer_a_friend_trial_in_progress"),
            _ => new(TranslationKeys.rf_error_broken_link_title, TranslationKeys.rf_error_broken_link_message, "refer_a_friend_program_general_error")
        };
    }
}
