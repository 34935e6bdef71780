namespace BrareVan.LorbeRel.Products.Contracts.UserProducts
{
    /// <summary>
    /// Unknown is the first member, so a default or unset value of this enum reads as Unknown.
    /// </summary>
    public enum UserProductBundle
    {
        Unknown,
        Basic,
        Complete,
        // Bundles the Monitor's upgrade button and premium popup (116) test for.
        Premium,
        Free,
        // The VPN-only bundle, the one whose billing may go through an app store.
        Vpn
    }
}
