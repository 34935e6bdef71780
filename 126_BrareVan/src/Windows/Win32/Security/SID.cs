/*
 * Sequential layout of a security identifier header followed by inline 32-bit sub-authorities.
 */
using System;
using System.Runtime.InteropServices;

namespace Windows.Win32.Security
{
    [StructLayout(LayoutKind.Sequential)]
    internal unsafe struct SID
    {
        internal byte Revision;
        internal byte SubAuthorityCount;

        // https://learn.microsoft.com/en-us/windows/win32/api/winnt/ns-winnt-sid
        internal SID_IDENTIFIER_AUTHORITY IdentifierAuthority;
        internal VariableLengthInlineArray<uint> SubAuthority;

        /// <summary>
        /// A count of 0 or 1 returns sizeof(SID), each further entry adds four bytes, so a count of
        /// 3 gives sizeof(SID) + 8, and a negative count throws.
        /// </summary>
        internal static int SizeOf(int count)
        {
            int requiredSize = sizeof(SID);

            if (count > 1)
            {
                requiredSize += checked((count - 1) * sizeof(uint));
            }
            else if (count < 0)
            {
                throw new ArgumentOutOfRangeException();
            }

            return requiredSize;
        }
    }
}
