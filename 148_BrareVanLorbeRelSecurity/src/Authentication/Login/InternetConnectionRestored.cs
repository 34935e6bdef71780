/*
 * Event with no data that the login network poller publishes once the API is reachable again.
 */
using BrareVan.Communication.InProcess;

namespace BrareVan.LorbeRel.Security.Authentication.Login;

public sealed record InternetConnectionRestored : IBaseEvent;
