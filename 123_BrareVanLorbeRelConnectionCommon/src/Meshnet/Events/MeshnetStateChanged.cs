/*
 * Record that carries a meshnet state as a string and offers four shared instances. Records
 * compare by value, so a new instance built with "On" equals On.
 */
namespace BrareVan.LorbeRel.Connection.Common.Meshnet.Events;

public record MeshnetStateChanged(string State)
{
    public static readonly MeshnetStateChanged On = new MeshnetStateChanged("On");
    public static readonly MeshnetStateChanged Off = new MeshnetStateChanged("Off");
    public static readonly MeshnetStateChanged TurningOn = new MeshnetStateChanged("TurningOn");
    public static readonly MeshnetStateChanged TurningOff = new MeshnetStateChanged("TurningOff");
}
