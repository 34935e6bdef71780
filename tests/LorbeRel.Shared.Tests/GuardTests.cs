namespace LorbeRel.Shared.Tests;

public class GuardTests
{
    [Test]
    public void Missing_or_empty_values_are_refused_with_the_parameter_name()
    {
        Assert.Multiple(() =>
        {
            Assert.That(() => Guard.NotNull(null, "connection"),
                Throws.TypeOf<ArgumentNullException>().With.Property("ParamName").EqualTo("connection"));
            Assert.That(() => Guard.NotEmpty(null, "username"),
                Throws.TypeOf<ArgumentNullException>().With.Property("ParamName").EqualTo("username"));
            Assert.That(() => Guard.NotEmpty("", "password"),
                Throws.TypeOf<ArgumentException>().With.Property("ParamName").EqualTo("password"));
            Assert.That(() => Guard.NotEmpty("vpn.conf", "vpnConfig"), Throws.Nothing);
        });
    }
}
