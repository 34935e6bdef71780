namespace BrareVan.LorbeRel.Vpn.Contracts.Enums
{
    /// <summary>
    /// None is the default, so a strategy that was never picked means no retry.
    /// </summary>
    public enum ConnectionRetryStrategy
    {
        None,
        ContinuousWithProtocolRotation,
        ContinuousWithoutProtocolRotation,
        ContinuousAutoConnectWithProtocolRotation,
        ContinuousAutoConnectWithoutProtocolRotation,
        TestingGroupAContinuousWithProtocolRotation,
        TestingGroupBContinuousWithProtocolRotation,
        CalroRioObfuscated,
        CalroRioObfuscatedAutoConnect
    }
}
