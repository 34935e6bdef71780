namespace LorbeRel.Core.Models.Analytics;

public enum ConnectionSource
{
    PinClick
}
