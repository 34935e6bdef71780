/*
 * Picks a group from a test size, optionally prefixed with a test id.
 */
namespace BrareVan.LorbeRel.AbTesting;

public interface ITestingGroupCalculator
{
    string GetUserTestingGroup(AbTestingValue percent, string testId);
    AbGroup GetUserTestingGroup(AbTestingValue percent);
}
