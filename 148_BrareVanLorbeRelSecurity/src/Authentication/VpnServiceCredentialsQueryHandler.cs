/*
 * Answers GetVpnServiceCredentials queries with the signed-in user's VPN username and password.
 * The handler is registered in the constructor through TryRegister and unregistered in Dispose.
 */
using System;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Connection;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using LorbeRel.Core.Extensions;

namespace BrareVan.LorbeRel.Security.Authentication
{
    public class VpnServiceCredentialsQueryHandler : IDisposable
    {
        private readonly IQuery _query;
        private readonly ICurrentUser _currentUser;

        public VpnServiceCredentialsQueryHandler(ICurrentUser currentUser, IQuery query)
        {
            _currentUser = currentUser;
            _query = query;

            _query.TryRegister<GetVpnServiceCredentials, VpnServiceCredentials>(Query);
        }

        public Task<VpnServiceCredentials> Query(GetVpnServiceCredentials query)
        {
            // The user is read at query time, so each answer reflects whoever is current then. The
            // password is converted from its secure form into a plain string for the response.
            UserVpnCredentials userVpnCredentials = _currentUser.User.VpnCredentials;

            return Task.FromResult(new VpnServiceCredentials(
                userVpnCredentials.Username,
                userVpnCredentials.Password.ToUnsecureString()));
        }

        public void Dispose()
        {
            _query.Unregister<GetVpnServiceCredentials, VpnServiceCredentials>();
        }
    }
}
