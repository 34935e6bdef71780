/*
 * Decides whether a connect request may go ahead, and checks only dedicated-server connections.
 * Other connection types pass straight through. A dedicated-server request must match one of the
 * current user's servers by UUID, and that server must be Running. Each rejection shows a
 * could-not-connect notification, sends a developer analytics event under the key
 * FailedConnectionToDedicatedServer, and returns false.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Models.UiStates;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedServers;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

namespace BrareVan.LorbeRel.Vpn.Services;

public class ServerStatusValidator : IServerStatusValidator
{
	private readonly IConnectionNotificationsHelper _notificationHelper;

	private readonly IDeveloperAnalytics _developerAnalytics;

	private readonly ILogger<ServerStatusValidator> _logger;

	private readonly ICurrentUser _currentUser;

	public ServerStatusValidator(IConnectionNotificationsHelper notificationHelper, IDeveloperAnalytics developerAnalytics, ILogger<ServerStatusValidator> logger, ICurrentUser currentUser)
	{
		_notificationHelper = notificationHelper;
		_developerAnalytics = developerAnalytics;
		_logger = logger;
		_currentUser = currentUser;
	}

	public bool ValidateServerStatus(UiConnectParameters connectParameters)
	{
		if (connectParameters.ConnectionType != ConnectionType.DedicatedServer)
		{
			return true;
		}
		// Matches on the query's dedicated server UUID; if several of the user's servers shared a
		// UUID, the first one in the list would be used.
		DedicatedServer dedicatedServer = _currentUser.DedicatedServers.FirstOrDefault((DedicatedServer x) => x.Uuid == connectParameters.Query.DedicatedServerUuid);
		if (dedicatedServer == null)
		{
			_notificationHelper.ShowNotificationForCouldNotConnect();
			_developerAnalytics.SendDeveloperAnalyticsEvent(new Dictionary<string, object> { 
			{
				"FailedConnectionToDedicatedServer",
				"UnableToFindDedicatedServer"
			} }, null);
			return false;
		}
		// An Unknown status is logged as an error here and then also falls into the non-Running
		// branch below, so it is logged twice and still rejected.
		if (dedicatedServer.Status == ServerStatus.Unknown)
		{
			_logger.LogError("Dedicated server with uuid: '{uuid}' status is Unknown, couldn't connect.", dedicatedServer.Uuid);
		}
		if (dedicatedServer.Status != ServerStatus.Running)
		{
			_logger.LogInformation("Dedicated server with uuid: '{uuid}' status is '{status}', couldn't connect.", dedicatedServer.Uuid, dedicatedServer.Status);
			_notificationHelper.ShowNotificationForCouldNotConnect(dedicatedServer.Status);
			// The analytics value embeds the status name, so an Unknown server yields
			// ServerStatusUnknown.
			_developerAnalytics.SendDeveloperAnalyticsEvent(new Dictionary<string, object> { 
			{
				"FailedConnectionToDedicatedServer",
				$"ServerStatus{dedicatedServer.Status}"
			} }, null);
			return false;
		}
		return true;
	}
}
