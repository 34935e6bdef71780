/*
 * Row of buttons that are added to an observable collection at construction, so a bound view can
 * show them.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicButtonsList : DynamicBaseItem
{
    public ObservableCollection<DynamicButton> Buttons { get; } = new();

    public DynamicButtonsList(IEnumerable<DynamicButton> buttons)
    {
        Buttons.AddRange(buttons);
    }
}
