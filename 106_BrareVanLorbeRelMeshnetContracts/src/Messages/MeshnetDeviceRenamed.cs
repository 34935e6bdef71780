/*
 * A record message that carries a single DefaultName string for a renamed device.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public record MeshnetDeviceRenamed(string DefaultName);
