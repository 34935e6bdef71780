namespace LorbeRel.Core.Updates;

/// <summary>
/// Starts an application update; the outcome comes back as the messages of <c>LorbeRel.Core.Messages.Updates</c>.
/// </summary>
public interface IAppUpdateChecker
{
    Task UpdateApplicationWithChannel1();
}
