namespace LorbeRel.Core.Contracts.Interfaces.Startup;

public interface IStartupArgsParser
{
    /// <summary>
    /// Null when the arguments don't hold a T (another verb, bad values).
    /// </summary>
    T? Parse<T>(string[] args) where T : class;
}
