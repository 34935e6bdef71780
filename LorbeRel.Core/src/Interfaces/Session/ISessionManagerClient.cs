namespace LorbeRel.Core.Interfaces.Session;

public interface ISessionManagerClient
{
    /// <summary>
    /// Returns the current connection ID, or the connection flow ID when <paramref name="isRotationStatisticsAllowed"/> is true.
    /// </summary>
    Task<Guid> GetSession(bool isRotationStatisticsAllowed = false);
}
