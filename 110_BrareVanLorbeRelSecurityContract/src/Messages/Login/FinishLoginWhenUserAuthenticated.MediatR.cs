/*
 * Empty record that is both a MediatR notification and a UI event; it carries no data.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record FinishLoginWhenUserAuthenticated : INotification, IUiEvent;
