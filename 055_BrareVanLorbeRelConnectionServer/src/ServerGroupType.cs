/*
 * Group type that holds only an id, with two named id constants to compare it against.
 */
namespace BrareVan.LorbeRel.Connection.ServerListPayload
{
    public sealed class ServerGroupType
    {
        public int Id { get; set; }

        public static class Ids
        {
            public const int Legacy = 3;
            public const int Regions = 5;
        }
    }
}
