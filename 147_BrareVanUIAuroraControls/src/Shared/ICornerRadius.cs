/*
 * Lets a type expose a read-only WPF CornerRadius for others to read.
 */
using System.Windows;

namespace BrareVan.UI.Aurora.Controls.Shared;

public interface ICornerRadius
{
    CornerRadius CornerRadius { get; }
}
