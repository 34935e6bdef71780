using BrareVan.LorbeRel.Notifications.Infrastructure.LocalDatabase;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Notifications.Tests;

public class LiteDbTests
{
    [Test]
    public void Database_that_failed_to_open_is_disposed_without_error()
    {
        var db = new LiteDb<LiteDbItem>(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"), "missing"), "items", NullLogger.Instance);
        db.Add(new LiteDbItem { Id = Guid.NewGuid() });

        Assert.DoesNotThrow(db.DisposeDatabase);
    }
}
