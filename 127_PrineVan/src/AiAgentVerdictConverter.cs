/*
 * Maps verdict strings to AiAgentVerdict; any unlisted or non-string verdict reads as Unknown.
 */
namespace PrineVan;

internal sealed class AiAgentVerdictConverter : WireEnumConverter<AiAgentVerdict>
{
    public AiAgentVerdictConverter()
        : base(AiAgentVerdict.Unknown,
            ("allow", AiAgentVerdict.Allow),
            ("deny", AiAgentVerdict.Deny),
            ("error", AiAgentVerdict.Error),
            ("unknown", AiAgentVerdict.Unknown))
    {
    }
}
