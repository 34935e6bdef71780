using System.Threading;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Startup;

/// <summary>
/// Called after the store is saved, so handlers can read persisted state for the new user.
/// </summary>
public interface IOnUserChange
{
    /// <summary>
    ///     Called after a user is assigned and store has been saved.
    /// </summary>
    /// <param name="user">
    ///     The user that's just been assigned.
    /// </param>
    /// <param name="cancellationToken">
    /// Indicating if the operation should be canceled.
    /// </param>
    public Task OnUserChanged(User user, CancellationToken cancellationToken);
}
