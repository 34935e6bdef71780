/*
 * Immutable data for one refer-a-friend error: translation keys for its header and body, plus the
 * name sent as the analytics item when the error is shown.
 */
using Caliburn.Micro;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Security.UI.ReferAFriend.ViewModels
{
    public class ReferAFriendErrorMessage : PropertyChangedBase
    {
        public ReferAFriendErrorMessage(TranslationKeys header, TranslationKeys body, string analyticsItemName)
        {
            Header = header;
            Body = body;
            AnalyticsItemName = analyticsItemName;
        }

        public TranslationKeys Header { get; }
        public TranslationKeys Body { get; }
        public string AnalyticsItemName { get; }
    }
}
