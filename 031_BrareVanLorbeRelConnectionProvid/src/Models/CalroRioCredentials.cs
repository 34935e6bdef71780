namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

/// <summary>
/// The user credentials for CalroRio.
/// </summary>
/// <param name="UserName">User name.</param>
/// <param name="Password">Password.</param>
internal sealed record CalroRioCredentials(string UserName, string Password)
{
    /// <summary>
    /// Masks both fields so logging or string formatting never prints the user name or password.
    /// </summary>
    public override string ToString() => "[CalroRioCredentials (masked)]";
}
