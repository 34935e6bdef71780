/*
 * Collects hardware and OS facts about the current machine and pushes them into the tracker's
 * device context, or removes them again. Set reads memory figures once through MemoryInfoRetriever
 * and takes the remaining properties from DevicePropertiesGetter, making one setter call per
 * device field. Clear unsets more than Set writes: it also clears the city, country and region
 * location fields, which this class never sets.
 */
using BrareVan.Liberation.OS.Hardware;
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.FendaTo.BridaLia;

public class BridaLiaDeviceContextSetter : IBridaLiaDeviceContextSetter
{
    /// <summary>
    /// Memory info is fetched once before any context call, so all four RAM fields set below come
    /// from the same snapshot.
    /// </summary>
    public void Set()
    {
        var memoryInfoRetriever = new MemoryInfoRetriever();
        var memoryInfo = memoryInfoRetriever.Get();

        moose.bridalia.Bridalia.BridaliaSetContextDeviceBrand(DevicePropertiesGetter.Manufacturer());
        moose.bridalia.Bridalia.BridaliaSetContextDeviceFp(DevicePropertiesGetter.DeviceFingerPrint());
        moose.bridalia.Bridalia.BridaliaSetContextDeviceModel(DevicePropertiesGetter.Model());
        moose.bridalia.Bridalia.BridaliaSetContextDeviceOs(DevicePropertiesGetter.OS());
        moose.bridalia.Bridalia.BridaliaSetContextDeviceResolution(DevicePropertiesGetter.MainScreenResolution());
        moose.bridalia.Bridalia.BridaliaSetContextDeviceTimeZone(DevicePropertiesGetter.TimeZone());
        moose.bridalia.Bridalia.BridaliaSetContextDeviceType(GetDeviceType());

        moose.bridalia.Bridalia.BridaliaSetContextDeviceRamAvailableMemory(memoryInfo.AvailablePhysicalMB);
        moose.bridalia.Bridalia.BridaliaSetContextDeviceRamTotalMemory(memoryInfo.TotalPhysicalMB);
        moose.bridalia.Bridalia.BridaliaSetContextDeviceRamBrand(memoryInfo.Brand);
        moose.bridalia.Bridalia.BridaliaSetContextDeviceRamModule(memoryInfo.Type);
    }

    public void Clear()
    {
        // The unset calls do not depend on whether Set ran first; they cover every field Set
        // writes plus the three location fields.
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceBrand();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceFp();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceLocationCity();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceLocationCountry();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceLocationRegion();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceModel();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceOs();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceResolution();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceTimeZone();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceType();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceRamAvailableMemory();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceRamTotalMemory();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceRamBrand();
        moose.bridalia.Bridalia.BridaliaUnsetContextDeviceRamModule();
    }

    /// <summary>
    /// Only two outcomes are possible: Server when IsWindowsServer returns true, and Desktop for
    /// everything else.
    /// </summary>
    private moose.bridalia.BridaliaDeviceType GetDeviceType()
    {
        if (!DevicePropertiesGetter.IsWindowsServer())
        {
            return moose.bridalia.BridaliaDeviceType.Desktop;
        }

        return moose.bridalia.BridaliaDeviceType.Server;
    }
}
