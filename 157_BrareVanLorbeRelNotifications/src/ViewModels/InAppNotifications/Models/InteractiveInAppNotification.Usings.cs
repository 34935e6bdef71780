namespace BrareVan.LorbeRel.Notifications.ViewModels.InAppNotifications.Models;

using global::LorbeRel.Core.Models.InAppNotifications;
using MediatR;
using Common.Extensions;
using Microsoft.Extensions.Logging;
using global::LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using global::LorbeRel.Resources;
using Aurora.UI.Localization;

using ContractsInAppNotificationData = Contracts.InAppNotificationData;
using InAppNotificationDisplayInfo = Models.InAppNotificationDisplayInfo;
