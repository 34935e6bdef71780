namespace BrareVan.LorbeRel.Security.UI.DataConsent;

public interface IConsentScreenState
{
    bool Shown { get; }

    Task Wait(CancellationToken ct);

    void Release();
}
