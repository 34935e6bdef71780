namespace LorbeRel.Core.Models.Analytics;

public enum RetryAnalytic
{
    InitialNoNet,
    HintingOnNoNet
}
