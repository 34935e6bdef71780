namespace LorbeRel.Core.Interfaces.WindowsRegistry;

public interface IRegistryFacade
{
    string GetEnvironmentVariableForUsers(string variableName, IEnumerable<string> sids);

    bool IsUpdaterProductRegistered();

    void AddUpdaterProduct(string productName, string url);
}
