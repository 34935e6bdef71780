/*
 * Test group labels; Candidate and NotAssigned alias B and None.
 */
namespace BrareVan.LorbeRel.AbTesting;

public enum AbGroup
{
    A,
    B,
    Control,
    None
    ,Candidate = B,
    NotAssigned = None
}
