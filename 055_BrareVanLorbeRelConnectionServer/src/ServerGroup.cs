/*
 * Server group record with a title, a numeric id and an optional type, plus a nested set of named
 * group id constants.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerGroup
    {
        public string? Title { get; set; }
        public int Id { get; set; }
        public ServerGroupType? Type { get; set; }

        /// <summary>
        /// Named constants for comparing against Id; nothing here checks that a group's Id is one
        /// of them.
        /// </summary>
        public static class Ids
        {
            public const int DoubleVpn = 1;
            public const int OnionOverVpn = 3;
            public const int UltraFastTv = 5;
            public const int AntiDDos = 7;
            public const int DedicatedIp = 9;
            public const int StandardVpn = 11;
            public const int NetflixUsa = 13;
            public const int P2P = 15;
            public const int Obfuscated = 17;
        }
    }
}
