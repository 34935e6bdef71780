/*
 * Writes the device context with Set and removes it with Clear.
 */
namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IBridaLiaDeviceContextSetter
{
    public void Set();
    public void Clear();
}
