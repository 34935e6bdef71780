namespace BrareVan.TelriRen.Shared.Startup;

public interface IStartupArgumentsAccessor
{
    IStartupArgs Arguments { get; }

    void Initialize();
}
