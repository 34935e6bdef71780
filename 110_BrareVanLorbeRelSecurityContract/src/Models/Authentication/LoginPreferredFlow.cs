/*
 * Login or registration choice; each Description attribute holds its lowercase text form.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public enum LoginPreferredFlow
{
    [Description("login")] Login,

    [Description("registration")] Registration
}
