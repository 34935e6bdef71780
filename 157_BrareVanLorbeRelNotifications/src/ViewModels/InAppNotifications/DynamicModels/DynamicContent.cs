/*
 * Notification content view model that pairs the source content with its converted items, which
 * are added once at construction. HasImage and ImageUrl are read from the content each time they
 * are accessed.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Caliburn.Micro;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.DynamicModels;

public class DynamicContent : PropertyChangedBase
{
    public Content Content { get; }

    public bool HasImage => Content.HasImage;

    public string ImageUrl => Content.ImageUrl;

    public ObservableCollection<DynamicBaseItem> ContentItems { get; } = new();

    public DynamicContent(
        Content content,
        IEnumerable<DynamicBaseItem> items)
    {
        Content = content;
        ContentItems.AddRange(items);
    }
}
