/*
 * Thin wrappers over libsodium's hex conversion; only HexToBinary is an extension method on
 * string.
 */
namespace BrareVan.Communication.Pipes.Encryption
{
    public static class HexExtensions
    {
        public static byte[] HexToBinary(this string valueHexString)
        {
            return Sodium.Utilities.HexToBinary(valueHexString);
        }

        public static string BinaryToHex(byte[] valueBinary)
        {
            return Sodium.Utilities.BinaryToHex(valueBinary);
        }
    }
}
