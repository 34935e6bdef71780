/*
 * Keeps one WebProtectionProgress per user id; TryGet follows the try pattern.
 */
namespace BrareVan.LorbeRel.Family.WebProtection;

internal interface IFamilyWebProtectionStore
{
    bool TryGet(int userId, out WebProtectionProgress progress);
    void Save(int userId, WebProtectionProgress progress);
    bool Delete(int userId);
}
