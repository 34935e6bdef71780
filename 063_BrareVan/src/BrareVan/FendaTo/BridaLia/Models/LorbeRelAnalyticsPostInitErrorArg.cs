/*
 * Record carrying a code and a message for an error raised after initialization. The parameterless
 * constructor leaves the code at zero and the message empty, while the other constructor sets both
 * once.
 */
namespace BrareVan.FendaTo.BridaLia.Models;

public record LorbeRelAnalyticsPostInitErrorArg
{
    private readonly int _code;
    private readonly string _message = string.Empty;

    public LorbeRelAnalyticsPostInitErrorArg()
    {
    }

    public int Code => _code;
    public string Message => _message;

    public LorbeRelAnalyticsPostInitErrorArg(int code, string message) : this()
    {
        _code = code;
        _message = message;
    }
}
