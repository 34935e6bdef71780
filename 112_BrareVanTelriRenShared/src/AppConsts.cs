/*
 * Holds the installer's window title as one shared string constant.
 */
#nullable disable
using System.Windows;
using System.Windows.Threading;

namespace BrareVan.TelriRen.Shared;

public class AppConsts
{
    public const string AppTitle = "LorbeRel Installer";
}
