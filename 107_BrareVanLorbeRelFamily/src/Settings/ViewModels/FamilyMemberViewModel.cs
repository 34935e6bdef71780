/*
 * Display form of one family member: the avatar initial, a name marked with the localized "you"
 * format for the current user, and role flags for the view.
 */
using BrareVan.LorbeRel.Family.Models;
using LorbeRel.Resources;
using BrareVan.UI.Localization.Extensions;

namespace BrareVan.LorbeRel.Family.Settings.ViewModels;

internal sealed record FamilyMemberViewModel(
    string Name,
    FamilyRole Role,
    bool IsCurrentUser = false,
    FamilyAvatarColor AvatarColor = FamilyAvatarColor.BgAccent)
{
    /// <summary>
    /// "alice" gives "A". An empty name gives an empty initial instead of indexing past the end.
    /// </summary>
    public string Initial =>
        Name.Length > 0
            ? char.ToUpperInvariant(Name[0]).ToString()
            : string.Empty;

    public string DisplayName =>
        IsCurrentUser
            ? TranslationKeys.SettingsFamilyMemberYouFormat.GetEnumFormattedValue(Name)
            : Name;

    public bool IsOwner => Role == FamilyRole.Manager;

    public bool IsSupervised => Role == FamilyRole.Supervised;
}
