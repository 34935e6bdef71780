/*
 * Places a user in group A, B or None by reading the "UpdateChannel" configuration value and
 * looking it up in fixed channel lists. For the 33 split, channels 1, 4, 5 and 23 are A and
 * channel 33 is B. For the 5 split, channels 1 and 4 are A and channel 5 is B. Any other channel
 * gives None. The string overload prefixes the test id, so test "exp" on channel-5 at ThirtyThree
 * yields "exp:A".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Configuration;

namespace BrareVan.LorbeRel.AbTesting;

public class TestingGroupCalculator : ITestingGroupCalculator
{
    private readonly IConfiguration _configuration;
    private readonly Dictionary<string, string[]> _testingGroups;
    
    private const string UpdateChannelKey = "UpdateChannel";

    private const string Channel1 = "channel-1";
    private const string Channel4 = "channel-4";
    private const string Channel5 = "channel-5";
    private const string Channel23 = "channel-23";
    private const string Channel33 = "channel-33";

    private const string GroupA33 = "GroupA33";
    private const string GroupB33 = "GroupB33";

    private const string GroupA5 = "GroupA5";
    private const string GroupB5 = "GroupB5";

    public TestingGroupCalculator(IConfiguration configuration)
    {
        _configuration = configuration;
        _testingGroups = new Dictionary<string, string[]>
        {
            { GroupA33, [Channel1, Channel4, Channel5, Channel23] },
            { GroupB33, [Channel33] },

            { GroupA5, [Channel1, Channel4] },
            { GroupB5, [Channel5] }
        };
    }

    public string GetUserTestingGroup(AbTestingValue percent, string testId)
    {
        // Custom skips the channel lookup and uses the value's own name, e.g. "exp:Custom".
        if (percent == AbTestingValue.Custom)
        {
            return $"{testId}:{percent}";
        }

        var group = GetUserTestingGroup(percent);
        return $"{testId}:{group}";
    }

    public AbGroup GetUserTestingGroup(AbTestingValue percent)
    {
        // TestDisabled and TestOverFeatureEnabled have no channel lists and throw here.
        return percent switch
        {
            AbTestingValue.Five => GetPercentUserGroup(_testingGroups[GroupA5], _testingGroups[GroupB5]),
            AbTestingValue.ThirtyThree => GetPercentUserGroup(_testingGroups[GroupA33], _testingGroups[GroupB33]),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    private AbGroup GetPercentUserGroup(string[] groupA, string[] groupB)
    {
        // A missing key reads as null, which matches no channel and gives None.
        var updateChannel = GetUpdateChannel;

        // Matching is exact and case-sensitive, so "Channel-1" gives None.
        if (groupA.Any(c => c.Equals(updateChannel)))
        {
            return AbGroup.A;
        }

        return !groupB.Any(c => c.Equals(updateChannel)) ? AbGroup.None : AbGroup.B;
    }

    private string GetUpdateChannel => _configuration[UpdateChannelKey];
}
