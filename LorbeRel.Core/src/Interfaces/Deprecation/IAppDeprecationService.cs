namespace LorbeRel.Core.Interfaces.Deprecation;

public interface IAppDeprecationService
{
    Task<bool> DeprecationCheck();
}
