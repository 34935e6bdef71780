namespace BrareVan.Liberation.Network.Native
{
    /// <summary>
    /// Wfp Condition Match Type. MUST BE SAME as FWP_MATCH_TYPE
    /// Corresponds to C++ enums:
    /// <see href="https://docs.microsoft.com/en-us/windows/win32/api/fwpmtypes/ne-fwpmtypes-fwp_match_type"/> from FwpmUstructs.h
    /// </summary>
    internal enum WfpConditionMatchType
    {
        /// <summary>
        /// Values must stay equal to FWP_MATCH_TYPE: Equal is 0 and NotEqual is 10, so keep these
        /// explicit values.
        /// </summary>
        Equal = 0,
        NotEqual = 10,
        FlagsAllSet = 6,
    }
}
