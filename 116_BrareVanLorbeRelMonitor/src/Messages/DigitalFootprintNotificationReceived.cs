namespace BrareVan.LorbeRel.Monitor.Messages;

/// <summary>
/// Signals that a digital footprint notification was received.
/// </summary>
internal sealed class DigitalFootprintNotificationReceived;
