namespace LorbeRel.Core.Enums;

public enum ValsaLiaImplementationType
{
    Libtelio
}
