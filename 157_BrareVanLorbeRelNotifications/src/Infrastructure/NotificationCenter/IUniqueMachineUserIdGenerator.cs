/*
 * Declares an async step that maps a User to a string identifier.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Notifications.Infrastructure.NotificationCenter;

public interface IUniqueMachineUserIdGenerator
{
    Task<string> GetUniqueAppUserId(User user);
}
