/*
 * Contract for building test group labels and reporting a user's active set to the context.
 */
namespace BrareVan.LorbeRel.AbTesting;

public interface IAnalyticsTestingManager
{
    string CreateNewTestingGroupForUser(AbTestingValue value, string groupId);
    void AddGroupToContext(string group);
    void RemoveGroupFromContext(string group);
}
