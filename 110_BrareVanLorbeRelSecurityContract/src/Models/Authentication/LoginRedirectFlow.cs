/*
 * Redirect flow choices for login; each member's Description attribute supplies its lowercase text
 * form.
 */
using System.ComponentModel;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public enum LoginRedirectFlow
{
    [Description("default")] Default,

    [Description("checkout")] Checkout,

    [Description("login")] Login,

    [Description("signup")] Signup
}
