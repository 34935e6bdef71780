using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Event indicating internet detection check has been performed. For DEV mode.
/// </summary>
/// <param name="OriginalResultType">Original API result type before decision</param>
/// <param name="InternetDetected">Internet detection status</param>
public record NoInternetCheckExecutedDevEvent(
    [property: PlainText] ApiResultType OriginalResultType,
    [property: PlainText] bool InternetDetected) : IBaseEvent, INotification;
