namespace LorbeRel.Core.Enums;

public enum UserTypes
{
    New,
    Expired
}
