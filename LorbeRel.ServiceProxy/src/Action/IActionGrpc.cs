namespace LorbeRel.ServiceProxy.Action;

public interface IActionGrpc
{
    Task UpsertAction(string actionJson, Guid actionGuid);
    Task<string[]> GetActions();
    Task RemoveAction(Guid actionGuid);
}
