/*
 * Carries the mouse position of a double click to its subscribers.
 */
using System;
using System.Windows;
namespace BrareVan.LorbeRel.Map.Controls.Models;

internal class DoubleClickEventArgs : EventArgs
{
    public required Point MousePosition { get; init; }
}
