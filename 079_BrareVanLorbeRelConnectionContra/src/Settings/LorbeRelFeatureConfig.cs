/*
 * Settings object with a single flag, off unless set to true.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.Settings;

public class LorbeRelFeatureConfig
{
    public bool IsConnectionFlowV2Enabled { get; set; } = false;
}
