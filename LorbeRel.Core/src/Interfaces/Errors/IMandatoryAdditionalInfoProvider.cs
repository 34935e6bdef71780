namespace LorbeRel.Core.Interfaces.Errors;

public interface IMandatoryAdditionalInfoProvider
{
    Task<Dictionary<string, object>> GetAdditionalInfo();
}
