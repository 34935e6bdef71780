namespace BrareVan.LibTelio.Tests;

public class ConverterTests
{
    // The stream type of each uniffi binding, with the assembly that holds it.
    private static readonly string[] Bindings =
    [
        "uniffi.telio.BigEndianStream, BrareVan.LibTelio",
        "uniffi.quench.BigEndianStream, BrareVan.CalroRio",
        "moose.debuggerapp.BigEndianStream, BrareVan.FendaTo.AlriTra",
        "moose.bridalia.BigEndianStream, BrareVan.FendaTo.BridaLia",
        "moose.worker.BigEndianStream, BrareVan.FendaTo.Worker",
        "uniffi.nudler.BigEndianStream, BrareVan.LibNudler",
        "uniffi.vinis.BigEndianStream, BrareVan.LorbeRel.Infrastructure.Pdp",
        "uniffi.jalnotec.BigEndianStream, uniffi.jalnotec",
        "uniffi.dalrofen.BigEndianStream, BrareVan.MelranexDrop",
    ];

    [Test]
    public void EveryRecordEnumAndUnionOfEveryBindingRoundTrips()
    {
        foreach (var binding in Bindings)
        {
            Assert.That(FfiRoundTrip.All(Type.GetType(binding, throwOnError: true)!), Is.GreaterThan(0), binding);
        }
    }
}
