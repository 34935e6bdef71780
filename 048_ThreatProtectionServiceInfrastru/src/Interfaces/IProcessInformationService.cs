namespace ThreatProtectionService.Infrastructure.Interfaces
{
    /// <summary>
    /// The owner is matched by user name and domain, both ignoring case.
    /// </summary>
    public interface IProcessInformationService
    {
        /// <summary>
        /// Determines whether the process with the specified name is running for the given user.
        /// </summary>
        /// <param name="processName">Name of the process.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="userDomain">The user domain.</param>
        /// <returns>
        ///   <c>true</c> if [is process running for user] [the specified process name]; otherwise, <c>false</c>.
        /// </returns>
        bool IsProcessRunningForUser(string processName, string userName, string userDomain);
    }
}
