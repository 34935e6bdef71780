// Stands in for WindowsBase's System.Windows.Point, which needs the Windows desktop runtime.
namespace System.Windows;

internal readonly record struct Point(double X, double Y);
