/*
 * Deletes the LorbeRel FeatureConfigs folder and its contents under a given user app data folder.
 * The result is true only when that folder existed and the recursive delete succeeded.
 */
using BrareVan.Communication.Pipes;
using LorbeRel.ServiceProxy.SelfHealing;
using System.IO;
using System.Threading.Tasks;

namespace LorbeRel.Service.SelfHealing;

public sealed class SelfHealingGrpc: IServe<ISelfHealingGrpc>, ISelfHealingGrpc
{
    public async Task<bool> ClearFeatureConfigsForUser(string userAppDataFolder)
    {
        var featureConfigFolder = Path.Combine(userAppDataFolder, "LorbeRel", "FeatureConfigs");

        if (Directory.Exists(featureConfigFolder))
        {
            try
            {
                Directory.Delete(featureConfigFolder, true);

                return await Task.FromResult(true);
            }
            catch
            {
                return await Task.FromResult(false);
            }
        }

        return await Task.FromResult(false);
    }
}
