/*
 * Settings with defaults: an all-interfaces address and a database file name.
 */
namespace BrareVan.MelranexDrop.Core
{
    public class MelranexDropOptions
    {
        public string MeshnetIp { get; set; } = "0.0.0.0";
        public string DatabaseFile { get; set; } = "DropTransfers.db";
    }
}
