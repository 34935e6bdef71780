/*
 * Maps each protection category toggle onto the matching enable setter of the injected context,
 * giving callers one entry point for six categories. Every call goes straight through to the
 * context, and no state is kept here.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;
using ThreatProtection.Contracts;
using ThreatProtectionService.Infrastructure.Interfaces;

namespace ThreatProtectionService.Infrastructure;

public class ContextClient : IContextClient
{
    private readonly IBridaLiaContext _context;

    public ContextClient(IBridaLiaContext context)
    {
        _context = context;
    }

    public void SetBlockableCategory(BlockableCategory category, bool enabled)
    {
        // A category with no case below leaves the switch without touching the context, since
        // there is no default branch.
        switch (category)
        {
            case BlockableCategory.WebMalware:
                _context.SetWebMalwareProtectionEnabled(enabled);
                break;
            case BlockableCategory.Tracker:
                _context.SetTrackersProtectionEnabled(enabled);
                break;
            case BlockableCategory.Ad:
                _context.SetAdProtectionEnabled(enabled);
                break;
            case BlockableCategory.CookieConsent:
                _context.SetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue(
                    enabled);
                break;
            case BlockableCategory.FileMalware:
                _context.SetFileMalwareProtectionEnabled(enabled);
                break;
            case BlockableCategory.DeepScan:
                _context.SetDeepScanEnabled(enabled);
                break;
        }
    }
}
