namespace LorbeRel.Core.Models.UpSell;

public enum EmailSendResultType
{
    Success,
    Failed
}
