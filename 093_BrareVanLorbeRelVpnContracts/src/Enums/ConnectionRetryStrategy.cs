/*
 * Names the retry strategies a connection can use and maps their alternate names onto them, so
 * both names stand for the same value. IRetryConnectionStrategyPicker returns one of these values,
 * and each IConnectionRetryStrategy reports through SupportsStrategy which values it handles.
 */
namespace BrareVan.LorbeRel.Vpn.Contracts.Enums
{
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
        CalroRioObfuscatedAutoConnect,

        // The names the strategy picker and the strategies (042) use for the members above.
        Default = ContinuousWithoutProtocolRotation,
        WithProtocolRotation = ContinuousWithProtocolRotation,
        /// <summary>
        /// AutoConnect and AutoConnectWithoutProtocolRotation are both 4, so a switch cannot list
        /// both as case labels, and ToString on 4 may print either name.
        /// </summary>
        AutoConnect = ContinuousAutoConnectWithoutProtocolRotation,
        AutoConnectWithoutProtocolRotation = ContinuousAutoConnectWithoutProtocolRotation,
        /// <summary>
        /// WithProtocolRotationAndAutoServer and AutoConnectWithProtocolRotation both equal 3, the
        /// same value as ContinuousAutoConnectWithProtocolRotation.
        /// </summary>
        WithProtocolRotationAndAutoServer = ContinuousAutoConnectWithProtocolRotation,
        AutoConnectWithProtocolRotation = ContinuousAutoConnectWithProtocolRotation,
        WithContinuousProtocolRotationGroupA = TestingGroupAContinuousWithProtocolRotation,
        WithContinuousProtocolRotationGroupB = TestingGroupBContinuousWithProtocolRotation,
        WithTransportRotation = CalroRioObfuscated,
        WithTransportRotationInAutoConnect = CalroRioObfuscatedAutoConnect
    }
}
