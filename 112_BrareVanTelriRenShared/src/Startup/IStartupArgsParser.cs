namespace BrareVan.TelriRen.Shared.Startup;

public interface IStartupArgsParser
{
    IStartupArgs Parse(params string[] args);
}
