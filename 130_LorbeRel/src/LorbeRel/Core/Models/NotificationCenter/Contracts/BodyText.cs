namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class BodyText : BaseContent
{
}
