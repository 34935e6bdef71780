/*
 * Maps each nickname validation error to the text of its TranslationKeys entry, using the entry's
 * GetEnumValue result.
 */
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.DeviceManagement
{
    internal static class NicknameValidationErrorsExtensions
    {
        public static string GetTranslatedMessage(this NicknameValidationError err)
        {
            return err switch
            {
                NicknameValidationError.DoubleHyphens => TranslationKeys.NicknameErrorDoubleHyphens.GetEnumValue(),
                NicknameValidationError.StartsOrEndsWithHyphen => TranslationKeys.NicknameErrorStartsOrEndsWithHyphen.GetEnumValue(),
                NicknameValidationError.ContainsIllegalCharacters => TranslationKeys.NicknameErrorContainsIllegalCharacters.GetEnumValue(),
                NicknameValidationError.TooLong => TranslationKeys.NicknameErrorTooLong.GetEnumValue(),
                NicknameValidationError.AlreadyExists => TranslationKeys.NicknameErrorAlreadyExist.GetEnumValue(),
                NicknameValidationError.CollidesWithDnsRecord => TranslationKeys.NicknameErrorCollidesWithDnsRecord.GetEnumValue(),
                _ => string.Empty,
            };
        }
    }
}
