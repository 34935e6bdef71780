namespace LorbeRel.Core.Models.UpSell;

/// <summary>The outcome of an up-sell e-mail invite and the API's error message, if any.</summary>
public sealed record UpSellEmailInviteResult((EmailSendResultType Type, string? Error) Result);
