/*
 * Lists packet states such as untouched, modified, dropped and forwarded.
 */
namespace BrareVan.Nat.Entities;

public enum PacketState
{
    None,
    Untouched,
    Modified,
    Drop,
    ModifiedToLocal,
    Forwarded
}
