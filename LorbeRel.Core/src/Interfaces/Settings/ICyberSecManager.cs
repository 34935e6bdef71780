namespace LorbeRel.Core.Interfaces.Settings;

public interface ICyberSecManager
{
    bool IsEnabled { get; }
}
