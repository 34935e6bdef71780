/*
 * Holds the activity and invite links from the "Family" section; validation requires both keys but
 * accepts empty strings.
 */
using System.ComponentModel.DataAnnotations;

namespace BrareVan.LorbeRel.Family.Models;

internal class FamilySettings
{
    public const string SectionName = "Family";

    [Required(AllowEmptyStrings = true)]
    public required string ActivityUrl { get; set; }

    [Required(AllowEmptyStrings = true)]
    public required string InviteMemberUrl { get; set; }
}
