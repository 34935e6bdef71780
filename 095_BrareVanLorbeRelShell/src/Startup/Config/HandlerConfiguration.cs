/*
 * One step of a flow: Id picks a keyed handler, and OnSuccess or OnError gives the next step.
 */
namespace BrareVan.LorbeRel.Shell.Startup.Config;

internal sealed record HandlerConfiguration
{
    public string? Id { get; set; }
    public HandlerConfiguration? OnSuccess { get; set; }
    public HandlerConfiguration? OnError { get; set; }
}
