namespace BrareVan.LorbeRel.Products.UserProducts;

internal interface IEvriLixSubscriptionState
{
    bool IsPaid { get; }

    bool IsActive { get; }
}
