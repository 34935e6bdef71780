/*
 * Selects a target: the network-to-local-machine side, forwarding, or none.
 */
namespace BrareVan.Nat.Entities;

public enum TargetInterface
{
    NetworkToLocalMachine,
    Forward,
    None
}
