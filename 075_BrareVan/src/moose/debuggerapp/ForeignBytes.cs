/*
 * Sequential layout fixes the field order, length then data pointer, for interop.
 */
namespace moose.debuggerapp

{ 
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
internal struct ForeignBytes
{
    public int length;
    public IntPtr data;
}
}
