namespace BrareVan.FendaTo.ThreatProtectionApp.Interfaces
{
    /// <summary>
    /// Holds the signed-in user's email as shared context; Clear removes it rather than setting an
    /// empty value.
    /// </summary>
    public interface IUserContextSetter
    {
        /// <summary>
        /// Sets user email.
        /// </summary>
        /// <param name="userEmail">User email string.</param>
        void Set(string userEmail);

        /// <summary>
        /// Clears user email context.
        /// </summary>
        void Clear();
    }
}
