using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Network.ConnectivityChecks;

internal enum ConnectivityCheckKind
{
    /// <summary>
    /// Listed first, so it is the default value of the enum.
    /// </summary>
    Unknown,
    Api,
    ThirdParty,
    Dns,
    Ping,
}

internal interface IConnectivityCheck
{
    ConnectivityCheckKind Kind { get; }

    /// <summary>
    /// When true, this check's result directly participates in the compound verdict.
    /// When false, the check contributes information only.
    /// </summary>
    bool AffectsVerdict { get; }

    /// <summary>
    /// Each check reports its own result; AffectsVerdict decides whether that result counts toward
    /// the compound verdict.
    /// </summary>
    Task<ConnectivityCheckResult> Run(CancellationToken ct);
}
