/*
 * MeshnetSensReconnectEvent is an empty record that serves as a message carrying no data.
 */
namespace BrareVan.LorbeRel.Meshnet.Contracts.Messages;

public record MeshnetSensReconnectEvent;
