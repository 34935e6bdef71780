/*
 * Lists plan kinds, each tagged with its lowercase EnumMember text.
 */
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Products.Api.Models;

internal enum PlanType
{
    [EnumMember(Value = "paid")]
    Paid,

    [EnumMember(Value = "free")]
    Free
}
