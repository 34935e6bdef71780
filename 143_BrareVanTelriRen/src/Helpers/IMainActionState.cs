using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Helpers;

/// <summary>
/// What the main window's primary and secondary buttons do for the step on screen; null does nothing.
/// </summary>
public interface IMainActionState
{
    Func<Task> PrimaryAction { get; set; }

    Func<Task> SecondaryAction { get; set; }
}
