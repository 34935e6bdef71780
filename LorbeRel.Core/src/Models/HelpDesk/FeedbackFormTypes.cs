namespace LorbeRel.Core.Models.HelpDesk;

public enum FeedbackFormTypes
{
    Threatprotection
}
