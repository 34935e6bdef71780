/*
 * Makes a new name on each call: a fixed prefix followed by 32 random bytes written as 64 hex
 * characters.
 */
using Sodium;

namespace BrareVan.Communication.Pipes.Factory
{
    internal class SodiumGetRandomName : IGetName
    {
        public string GetNextName()
        {
            return $"brarevan\\v1\\{Utilities.BinaryToHex(SodiumCore.GetRandomBytes(32))}";
        }
    }
}
