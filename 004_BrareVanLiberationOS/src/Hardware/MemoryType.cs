namespace BrareVan.Liberation.OS.Hardware;

/// <summary>
/// SMBIOS memory device types (SMBIOS 3.x, table 7.18.2), as Win32_PhysicalMemory.SMBIOSMemoryType reports them.
/// </summary>
public enum MemoryType
{
    Other = 1,
    Unknown = 2,
    DRAM = 3,
    EDRAM = 4,
    VRAM = 5,
    SRAM = 6,
    RAM = 7,
    ROM = 8,
    FLASH = 9,
    EEPROM = 10,
    FEPROM = 11,
    EPROM = 12,
    CDRAM = 13,
    RAM3D = 14,
    SDRAM = 15,
    SGRAM = 16,
    RDRAM = 17,
    DDR = 18,
    DDR2 = 19,
    DDR2FBDIMM = 20,
    DDR3 = 24,
    FBD2 = 25,
    DDR4 = 26,
    LPDDR = 27,
    LPDDR2 = 28,
    LPDDR3 = 29,
    LPDDR4 = 30,
    LogicalNonVolatileDevice = 31,
    HBM = 32,
    HBM2 = 33,
    DDR5 = 34,
    LPDDR5 = 35,
}
