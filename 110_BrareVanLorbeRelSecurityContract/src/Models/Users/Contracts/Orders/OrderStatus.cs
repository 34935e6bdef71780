/*
 * Order states; EnumMember values give the lowercase text used in serialization and Description
 * repeats it, with Waiting fixed at zero as the default.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.Orders
{
    public enum OrderStatus
    {
        [Description("waiting")]
        [EnumMember(Value = "waiting")]
        Waiting = 0,

        [Description("done")]
        [EnumMember(Value = "done")]
        Done,

        [Description("canceled")]
        [EnumMember(Value = "canceled")]
        Canceled,

        [Description("active")]
        [EnumMember(Value = "active")]
        Active,

        /// <summary>
        /// Unlike the other members, Unknown carries only an EnumMember value and no Description
        /// attribute.
        /// </summary>
        [EnumMember(Value = "unknown")]
        Unknown,
    }
}
