namespace LorbeRel.Core.Interfaces.Application;

public interface IForceLoginUrlOpener
{
    bool ShouldAttachTrustPass(Uri url);

    Task OpenUrl(Uri url);
}
