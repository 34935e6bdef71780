namespace LorbeRel.Core.Models.Meshnet;

public enum MeshnetState
{
    Off,
    On,
    Connecting,
    Connected,
    Enabled,
    EnabledExternally,
    Failed,
    RetryingPubKeyRegistration
}
