namespace ThreatProtectionService.Core.Models.DeviceBlocker
{
    /// <summary>
    /// Device blocking API session handle.
    /// </summary>
    public record struct ApiHandle(ulong Ref)
    {
        /// <summary>
        /// Hex representation of <see cref="Ref"/>.
        /// </summary>
        /// <returns><see cref="string"/> containing hex representation of reference.</returns>
        public override string ToString()
            => Ref.ToString("x");
    }
}
