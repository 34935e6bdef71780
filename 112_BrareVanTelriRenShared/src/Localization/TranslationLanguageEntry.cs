/*
 * A language choice for list controls: a country code plus display text, with IListEntry's icon
 * and text properties as settable state. Text is separate from TranslationText, and ToString
 * returns TranslationText, so a control that shows the object directly displays the translation
 * text.
 */
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Lists;

namespace BrareVan.TelriRen.Shared.Localization
{
    public record TranslationLanguageEntry(string CountryCode, string TranslationText) : IListEntry
    {
        public bool ShowLeftIcon { get; set; }
        public bool ShowRightIcon { get; set; }
        public IconTypes LeftIconType { get; set; }
        public FlagType LeftFlagIconType { get; set; }
        public IconTypes RightIconType { get; set; }
        public string Text { get; set; }

        public override string ToString()
        {
            return TranslationText;
        }
    }
}
