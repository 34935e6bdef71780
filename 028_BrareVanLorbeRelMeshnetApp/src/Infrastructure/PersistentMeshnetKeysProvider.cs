/*
 * Supplies Meshnet keys and machine identifiers for the signed-in user by delegating to
 * IMeshnetServiceClient, passing the current user's id where the service needs one. It normalizes
 * service results: an empty public key becomes null, and a blank machine UUID raises
 * MeshnetException. The local identifier is kept only in memory. It is set from outside and read
 * through a getter that throws until a non-blank value has been assigned.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;

namespace BrareVan.LorbeRel.Meshnet.App.Infrastructure
{
    internal class PersistentMeshnetKeysProvider : IPersistentMeshnetKeysProvider
    {
        private readonly IMeshnetServiceClient _meshnetServiceClient;
        private readonly ICurrentUser _currentUser;

        /// <summary>
        /// Null until assigned through LocalIdentifier; this class never stores it elsewhere.
        /// </summary>
        private string? _localIdentifier;

        public PersistentMeshnetKeysProvider(IMeshnetServiceClient meshnetServiceClient, ICurrentUser currentUser)
        {
            _meshnetServiceClient = meshnetServiceClient;
            _currentUser = currentUser;
        }

        public async Task<string?> GetPublicMeshKey()
        {
            string? key = await _meshnetServiceClient.GetPublicKey(_currentUser.User.Id).ConfigureAwait(false);

            // Example: a service result of "" or null yields null, while "abc" is returned as is.
            // A whitespace-only key is not treated as empty here.
            return !string.IsNullOrEmpty(key) ? key : null;
        }

        public async Task<string?> GenerateKeys()
        {
            return await _meshnetServiceClient
                .GenerateKeys(_currentUser.User.Id)
                .ConfigureAwait(false);
        }

        public async Task<string> GetUniqueMachineIdentifier(MeshnetMachineUuidVersion version)
        {
            var id = await _meshnetServiceClient.GetMachineUUID(version);

            // Null, empty and whitespace identifiers all fail, so a successful call always returns
            // a non-blank id.
            if (string.IsNullOrWhiteSpace(id))
            {
                throw new MeshnetException(MeshnetExceptionType.MachineIdentifierError, "Failed to get machine identifier - empty identifier");
            }

            return id;
        }

        public async Task<string?> GetSavedUniqueMachineIdentifier()
        {
            return await _meshnetServiceClient.GetSavedUniqueMachineIdentifier();
        }

        public string LocalIdentifier
        {
            get
            {
                // The setter accepts null or whitespace without complaint, but the next read then
                // throws.
                if (string.IsNullOrWhiteSpace(_localIdentifier))
                {
                    throw new MeshnetException(
                        MeshnetExceptionType.LocalIdentifierError,
                        "Local identifier not found - need to register");
                }

                return _localIdentifier;
            }
            set
            {
                _localIdentifier = value;
            }
        }

        public Task SaveMachineUuid(MeshnetMachineUuidVersion version)
        {

            return _meshnetServiceClient.SaveMachineUuid(version);
        }
    }
}
