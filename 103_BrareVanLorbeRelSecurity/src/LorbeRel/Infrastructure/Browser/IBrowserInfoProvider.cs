namespace LorbeRel.Infrastructure.Browser;

/// <summary>
/// Names the system's default web browser (for login diagnostics).
/// </summary>
public interface IBrowserInfoProvider
{
    string GetDefaultBrowser();
}
