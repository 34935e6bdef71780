namespace LorbeRel.Core.Interfaces.Payments;

public interface IOrderPageResolver
{
    Task<Uri> GetUpdatedOrderPageUrl(Uri orderPageUrl);
}
