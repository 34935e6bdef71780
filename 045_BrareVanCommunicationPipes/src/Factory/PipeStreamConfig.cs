/*
 * Collects the fixed tuning values that the pipe communication code shares: connection set sizes,
 * connect, read, write and drain timeouts, cache lifetimes, buffer and key sizes, and a message
 * size cap. Every member is a const or a static readonly value, so none of them changes at run
 * time.
 */
using System;

namespace BrareVan.Communication.Pipes.Factory;

internal static class PipeStreamConfig
{
    public const int ServerTaskCount = 7;
    public const int PipeConnectedSetSizeDesired = 6;
    /// <summary>
    /// The maximum of 18 is three times the desired size of 6. The two lifetimes below pair with
    /// these bounds: 45 seconds above desired and 5 seconds above max.
    /// </summary>
    public const int PipeConnectedSetSizeMax = 18;
    public static readonly TimeSpan PipeConnectedTimeToLiveAboveDesired = TimeSpan.FromSeconds(45);
    public static readonly TimeSpan PipeConnectedTimeToLiveAboveMax = TimeSpan.FromSeconds(5);
    public static readonly TimeSpan UntrustTimeoutInitial = TimeSpan.FromMilliseconds(200);
    public static readonly TimeSpan UntrustTimeoutIncrement = TimeSpan.FromMilliseconds(100);
    /// <summary>
    /// Growing from 200 ms in 100 ms steps reaches this 3 second cap after 28 steps (200 + 28 × 100
    /// = 3000).
    /// </summary>
    public static readonly TimeSpan UntrustTimeoutMax = TimeSpan.FromSeconds(3);

    public static readonly TimeSpan PipeDiscoveryTimeout = TimeSpan.FromMilliseconds(1000);

    public static readonly TimeSpan ServerConnectAllTimeout = TimeSpan.FromSeconds(50);
    public static readonly TimeSpan ServerConnectAllTimeoutVariation = TimeSpan.FromSeconds(4);
    public static readonly TimeSpan ServerMirrorTimeoutConnect = TimeSpan.FromSeconds(1);
    public static readonly TimeSpan ServerPrivateTimeoutConnect = TimeSpan.FromSeconds(1);
    public static readonly TimeSpan ServerExecuteWaitForStopLoopWait = TimeSpan.FromMilliseconds(512);
    public static readonly TimeSpan ServerServeDefaultTimeout = TimeSpan.FromSeconds(6);
    /// <summary>
    /// int.MaxValue milliseconds is about 24.8 days, the largest millisecond count an int can hold.
    /// </summary>
    public static readonly TimeSpan ServerPrivateTimeoutRead = TimeSpan.FromMilliseconds(int.MaxValue);
    public static readonly TimeSpan ServerPrivateTimeoutWrite = TimeSpan.FromSeconds(2);
    public static readonly TimeSpan ServerPrivateTimeoutDrain = TimeSpan.FromSeconds(2);
    public static readonly TimeSpan PostBackWaitTimeout = TimeSpan.FromSeconds(4);

    public static readonly TimeSpan ClientPrivateTimeoutConnect = TimeSpan.FromMilliseconds(512);
    public static readonly TimeSpan ClientMirrorTimeoutConnect = TimeSpan.FromMilliseconds(512);
    public static readonly TimeSpan ClientPublicTimeoutConnect = TimeSpan.FromSeconds(2);
    /// <summary>
    /// Static readonly initializers run in textual order, so ServerServeDefaultTimeout must stay
    /// declared above this line. Here it gives 6 + 1 = 7 seconds. If moved below, it would still be
    /// zero when read.
    /// </summary>
    public static readonly TimeSpan ClientPrivateTimeoutRead = ServerServeDefaultTimeout + TimeSpan.FromSeconds(1);
    public static readonly TimeSpan ClientPrivateTimeoutWrite = TimeSpan.FromSeconds(4);
    public static readonly TimeSpan ClientPrivateTimeoutDrain = TimeSpan.FromSeconds(4);
    public static readonly TimeSpan ClientTimeoutCancelRequest = TimeSpan.FromSeconds(4);
    public static readonly TimeSpan PublicTimeoutRead = TimeSpan.FromSeconds(2);

    public static readonly TimeSpan ServerInfoDataCacheTtl = TimeSpan.FromSeconds(20);
    /// <summary>
    /// The stale lifetime of 15 seconds is shorter than the 20 second cache lifetime.
    /// </summary>
    public static readonly TimeSpan ServerInfoDataCacheStaleTtl = TimeSpan.FromSeconds(15);

    public static readonly TimeSpan CacheFetchInfoTimeout = TimeSpan.FromSeconds(6);

    public const int InBufferSize = 256;
    public const int OutBufferSize = 256;
    public const string ACKMessage = "ack";

    public const int MaxServerInstancesPrivate = 1;
    public const string LocalMachineServerName = ".";

    public const int PublicKeyLength = 32;
    public const int PrivateNameByteLength = 32;

    public const int PrivatePipeMultiplier = 1;
    /// <summary>
    /// 10 × 1024 × 1024 = 10,485,760 bytes.
    /// </summary>
    public const int MaxMessageLength = 10 * 1024 * 1024;
}
