namespace LorbeRel.Core.Interfaces.Settings;

public interface IUpdateChannelProvider
{
    string Get();
}
