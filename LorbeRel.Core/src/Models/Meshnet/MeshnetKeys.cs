namespace LorbeRel.Core.Models.Meshnet;

public class MeshnetKeys
{
    public string PrivateKey { get; set; } = string.Empty;

    public string PublicKey { get; set; } = string.Empty;

    public int UserId { get; set; }
}
