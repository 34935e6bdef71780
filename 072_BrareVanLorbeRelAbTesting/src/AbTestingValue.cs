/*
 * Test sizes; the calculator splits Five and ThirtyThree, passes Custom through and throws on the
 * rest.
 */
namespace BrareVan.LorbeRel.AbTesting;

public enum AbTestingValue
{
    Five = 5,
    ThirtyThree = 33,
    TestDisabled = 0,
    TestOverFeatureEnabled = 100,
    Custom = -1
}
