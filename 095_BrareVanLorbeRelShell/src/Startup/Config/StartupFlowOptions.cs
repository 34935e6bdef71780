/*
 * Maps each flow name to the handler steps run in order for it.
 */
using System.Collections.Generic;

namespace BrareVan.LorbeRel.Shell.Startup.Config;

internal class StartupFlowOptions
{
    public const string SectionName = "ViewProcessor";

    public Dictionary<string, HandlerConfiguration[]> Flows { get; set; } = new();
}
