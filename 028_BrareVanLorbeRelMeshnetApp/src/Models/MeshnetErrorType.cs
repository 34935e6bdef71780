/*
 * Names the meshnet error dialogs, each carrying three resource keys through TranslationKey.
 */
using LorbeRel.Core.Attributes;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.Models;

internal enum MeshnetErrorType
{
    /// <summary>
    /// Unlike the other members, its second key is TryAgain instead of Dismiss.
    /// </summary>
    [TranslationKey(TranslationKeys.Error, TranslationKeys.TryAgain, TranslationKeys.GenericErrorMessage)]
    GenericError,

    [TranslationKey(TranslationKeys.FailedToCancelInvitation, TranslationKeys.Dismiss, TranslationKeys.GenericErrorMessage)]
    FailedToCancelInvitation,

    [TranslationKey(TranslationKeys.FailedToUnlinkDevice, TranslationKeys.Dismiss, TranslationKeys.GenericErrorMessage)]
    FailedToUnlinkDevice,

    /// <summary>
    /// The only member whose third key is not GenericErrorMessage.
    /// </summary>
    [TranslationKey(TranslationKeys.MaxMachineCountReached, TranslationKeys.Dismiss, TranslationKeys.MaxMachineCountReachedMessage)]
    MaxMachineCountReached
}
