using BrareVan.LorbeRel.Protect.Zone.Configuration;
using BrareVan.LorbeRel.Protect.Zone.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Protect.Zone.Tests;

public class ProtectPillarTests
{
    private class View;
    private class ViewModel;
    private class OtherViewModel;

    [Test]
    public void AddToProtectPillar_RegistersViewAndItem_WithTheGivenViewModelWinning()
    {
        using var provider = new ServiceCollection()
            .AddToProtectPillar<View, ViewModel>(7, r => r.WithViewModel<OtherViewModel>())
            .BuildServiceProvider();

        var item = provider.GetRequiredService<ProtectZoneItemRegistration>();
        Assert.That((item.Weight, item.ViewType, item.ViewModelType), Is.EqualTo((7, typeof(View), typeof(ViewModel))));
        Assert.That(provider.GetService<View>(), Is.Not.SameAs(provider.GetService<View>()).And.Not.Null);
    }
}
