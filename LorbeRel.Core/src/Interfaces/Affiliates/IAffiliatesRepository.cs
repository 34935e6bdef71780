namespace LorbeRel.Core.Interfaces.Affiliates;

public interface IAffiliatesRepository
{
    bool IsMeshnetBuild { get; }
}
