using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Errors;

public record LoginScreenError : IBaseEvent;
