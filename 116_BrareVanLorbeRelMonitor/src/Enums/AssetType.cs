namespace BrareVan.LorbeRel.Monitor.Enums;

/// <summary>
/// Five asset kinds; Email is value 0, the default.
/// </summary>
internal enum AssetType
{
    Email,
    Phone,
    CreditCard,
    NationalId,
    BankAccount,
}
