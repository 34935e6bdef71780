using System.ComponentModel;

namespace BrareVan.LorbeRel.Shell.Abstractions.Main.IconState;

/// <summary>
/// Icon of a main zone tab. The values are the icon enums of the control libraries; they are held as
/// <see cref="Enum"/> so this WPF-free assembly does not name them. Change notification is woven by
/// PropertyChanged.Fody.
/// </summary>
public class Icon : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler? PropertyChanged;

    public Enum? Type { get; set; }

    public Enum? State { get; set; }

    public Enum? Active { get; set; }

    public Enum? Inactive { get; set; }

    public BubbleState BubbleState { get; set; }
}
