/*
 * Tracks the labels of the tests a user is in and mirrors them into the context. A new label comes
 * from the calculator as "testId:group" and is added to the set this instance owns. After each
 * change, the whole set is pushed to CurrentStateTestGroup as one comma-joined string.
 */
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.LorbeRel.AbTesting;

public class AnalyticsTestingManager : IAnalyticsTestingManager
{
    private readonly TestingGroups _groups;
    private readonly IBridaLiaContext _context;
    private readonly ITestingGroupCalculator _groupCalculator;

    public AnalyticsTestingManager(ITestingGroupCalculator groupCalculator, IBridaLiaContext context)
    {
        _groups = new TestingGroups();
        _groupCalculator = groupCalculator;
        _context = context;
    }

    public string CreateNewTestingGroupForUser(AbTestingValue value, string groupId)
    {
        var newGroup = _groupCalculator.GetUserTestingGroup(value, groupId);

        // Labels containing None are not stored, but they are still returned to the caller.
        AddGroupToContext(newGroup);
        return newGroup;
    }

    public void AddGroupToContext(string group)
    {
        _groups.AddGroup(group);
        _context.CurrentStateTestGroup(_groups.ToString());
    }

    public void RemoveGroupFromContext(string group)
    {
        if (_groups.RemoveGroup(group))
        {
            _context.CurrentStateTestGroup(_groups.ToString());
        }
    }
}
