extern alias notifications;
using System.Reflection;
using BrareVan.Communication.InProcess;
using BrareVan.MelranexDrop.Common;
using Microsoft.Extensions.Logging.Abstractions;
using notifications::BrareVan.LorbeRel.Notifications.ViewModels.Notifications;
using notifications::LorbeRel.Application.ViewModels.FileSharing.Events;
using notifications::LorbeRel.Core.Interfaces.Meshnet;
using notifications::LorbeRel.Core.Models.Meshnet;

namespace BrareVan.LorbeRel.Notifications.Tests;

public class NotificationListTests
{
    [Test]
    public async Task Two_overlapping_refreshes_list_each_transfer_notice_once()
    {
        var list = new NotificationListViewModel(DispatchProxy.Create<IEventFacade, Host>(), null!, null!, DispatchProxy.Create<IMelranexDropNotificationHandler, Host>(),
            DispatchProxy.Create<ITransfersEntities, Host>(), NullLogger<NotificationListViewModel>.Instance, NullLoggerFactory.Instance);
        var started = list.Handle(new MelranexDropStarted(), default);
        var requested = list.Handle(new FileShareRequestedEvent(null!, DateTime.Now), default);
        MelranexDropNotification[] pending = [new() { Transfer = Guid.NewGuid(), FilesIds = ["f"] }];
        Host.Fetches.Dequeue().SetResult(pending);
        Host.Fetches.Dequeue().SetResult(pending);
        await Task.WhenAll(started, requested);

        Assert.That(list.Notifications, Has.Count.EqualTo(1));
    }

    /// <summary> Each pending-transfer fetch waits until the test answers it; the other calls answer empty. </summary>
    public class Host : DispatchProxy
    {
        public static readonly Queue<TaskCompletionSource<IEnumerable<MelranexDropNotification>>> Fetches = new();

        protected override object? Invoke(MethodInfo? method, object?[]? args)
        {
            switch (method!.Name)
            {
                case "GetPendingTransferNotifications":
                    Fetches.Enqueue(new());
                    return Fetches.Last().Task;
                case "GetFinishedTransferNotifications":
                    return Task.FromResult<IEnumerable<MelranexDropNotification>>([]);
                case "GetAllWhere":
                    return Array.CreateInstance(method.ReturnType.GetElementType()!, 0);
                default:
                    return Task.CompletedTask;
            }
        }
    }
}
