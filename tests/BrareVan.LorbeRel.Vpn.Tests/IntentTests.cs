using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using BrareVan.LorbeRel.Vpn.Services;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Tests;

public class IntentTests
{
    [TestCase(DisconnectOrigin.Disconnect, false)]
    [TestCase(DisconnectOrigin.FromException, true)]
    [TestCase(DisconnectOrigin.MeshnetDisconnectDevice, true)]
    public async Task Disconnect_UpdatesTheIntent_OnlyForTheUsersOwn(DisconnectOrigin origin, bool stillConnectIntent)
    {
        var setting = new Setting();

        await new UserConnectionIntentSettingUpdater(setting)
            .Handle(new LegacyDisconnectRequested(new DisconnectAnalyticsData { Origin = origin }), default);

        Assert.That(await setting.GetLastUserIntentWasToConnect(), Is.EqualTo(stillConnectIntent));
    }

    private sealed class Setting : IUserConnectionIntentSetting
    {
        private bool _connect = true;
        public Task<bool> GetLastUserIntentWasToConnect() => Task.FromResult(_connect);
        public Task SetLastUserIntentWasToConnect(bool intentWasToConnect) => Task.FromResult(_connect = intentWasToConnect);
    }
}
