/*
 * Maps the status strings in agent JSON to AiAgentStatus; any unlisted or non-string status reads
 * as Unprotected.
 */
namespace PrineVan;

internal sealed class AiAgentStatusConverter : WireEnumConverter<AiAgentStatus>
{
    public AiAgentStatusConverter()
        : base(AiAgentStatus.Unprotected,
            ("not_installed", AiAgentStatus.NotInstalled),
            ("unprotected", AiAgentStatus.Unprotected),
            ("needs_approval", AiAgentStatus.NeedsApproval),
            ("protected", AiAgentStatus.Protected))
    {
    }
}
