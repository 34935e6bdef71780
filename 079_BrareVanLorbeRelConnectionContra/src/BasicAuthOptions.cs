/*
 * Names Authentication:BasicAuth as its section; its attributes require a username and a password
 * of at least eight characters when data-annotation validation runs.
 */
using System.ComponentModel.DataAnnotations;

namespace BrareVan.LorbeRel.Connection.Contracts;

public class BasicAuthOptions : BaseOptions
{
    public override string SectionName => "Authentication:BasicAuth";

    [Required(ErrorMessage = "Username is required")]
    public required string Username { get; set; }

    [Required(ErrorMessage = "Password is required")]
    [MinLength(8, ErrorMessage = "Password must be at least 8 characters")]
    public required string Password { get; set; }
}
