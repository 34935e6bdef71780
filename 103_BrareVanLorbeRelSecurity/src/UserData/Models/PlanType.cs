using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Security.UserData.Models;

/// <summary>
/// The EnumMember values give the exact serialized strings, so renaming a member does not change
/// the wire format.
/// </summary>
internal enum PlanType
{
    /// <summary>
    /// User's subscription state is "paid"
    /// </summary>
    [EnumMember(Value = "paid")]
    Paid,

    /// <summary>
    /// User's subscription state is "free"
    /// </summary>
    [EnumMember(Value = "free")]
    Free,
}
