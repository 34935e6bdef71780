/*
 * Family membership roles; EnumMember values give the serialized names, and Unknown has none.
 */
namespace BrareVan.LorbeRel.Family.Models;

internal enum FamilyRole
{
    Unknown,
    [System.Runtime.Serialization.EnumMember(Value = "manager")]
    Manager,
    [System.Runtime.Serialization.EnumMember(Value = "member")]
    Member,
    [System.Runtime.Serialization.EnumMember(Value = "supervised")]
    Supervised
}
