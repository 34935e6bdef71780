namespace BrareVan.LorbeRel.Security.Authentication.Commands
{
    /// <summary>
    /// Command to be sent after a successful primary authentication method.
    /// This is as it requires <see cref="Security.Data.Services.AuthenticationService.AuthenticationDataStorage.ITokenSet"/>
    /// to be in a valid state which comes from newly saved token set.
    /// </summary>
    public sealed record TryFetchRenewalToken();
}
