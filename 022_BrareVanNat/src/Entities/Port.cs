/*
 * Stores a port as a byte-swapped ushort. It converts back to the readable number for display and
 * for Next. Equality and hashing compare the stored raw value.
 */
namespace BrareVan.Nat.Entities;

public readonly struct Port
{
    public readonly ushort Value;

    private Port(ushort targetPort)
    {
        Value = targetPort;
    }

    private static ushort SwapEndianness(ushort value)
    {
        // Example: 0x5000 becomes 0x0050, so a stored 20480 reads as port 80.
        var result = (((value & 0xFF) << 8) | (value >> 8));
        return (ushort)result;
    }

    public ushort ValueLittleEndian => SwapEndianness(Value);

    public override bool Equals(object? other)
    {
        var otherPort = (Port)(other!);
        return Value.Equals(otherPort.Value);
    }

    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    public override string ToString()
    {
        return $"{ValueLittleEndian}";
    }

    public static Port New(ushort targetPort)
    {
        return new Port(targetPort);
    }

    public static Port NewLittleEndian(ushort targetPortLittleEndian)
    {
        return new Port(SwapEndianness(targetPortLittleEndian));
    }

    public Port Next
    {
        // Increments the readable number and then swaps it back. 65535 wraps to 0 through the
        // ushort cast.
        get => NewLittleEndian((ushort)(ValueLittleEndian + 1));
    }

}
