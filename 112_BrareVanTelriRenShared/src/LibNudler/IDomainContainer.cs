namespace BrareVan.TelriRen.Shared.LibNudler;

public interface IDomainContainer
{
    string GetNewDomain();
}
