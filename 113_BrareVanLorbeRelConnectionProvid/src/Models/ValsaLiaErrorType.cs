namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

public enum ValsaLiaErrorType
{
    Unknown,
}
