using System;
using System.Threading.Tasks;

namespace BrareVan.TelriRen.Helpers;

public class MainActionState : IMainActionState
{
    public Func<Task> PrimaryAction { get; set; }

    public Func<Task> SecondaryAction { get; set; }
}
