/*
 * Internal class whose two constants hold the version strings recorded for Fody and its
 * PropertyChanged add-in.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

#nullable enable
internal class BrareVanLorbeRelShellAbstractions_ProcessedByFody {
    internal const string FodyVersion = "6.6.4.0";
    internal const string PropertyChanged = "4.1.0.0";
}
