/*
 * Contract for controls that expose a read-only Version value.
 */
using System;

namespace BrareVan.UI.Aurora.Controls.Controls;

public interface IVersionedControl
{
    public Version Version { get; }
}
