namespace LorbeRel.Core.Models.WinDivert;

public enum WinDivertType
{
    None,
    Unknown,
    Melranex
}
