/*
 * Contract for reading the interactive user's account name and SID.
 */
namespace ThreatProtectionService.Infrastructure.Interfaces
{
	public interface ILoggedOnUser
	{
		string GetUserSID();
		string GetUsername();
	}
}
