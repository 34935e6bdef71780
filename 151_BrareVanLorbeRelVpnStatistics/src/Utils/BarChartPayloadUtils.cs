/*
 * Caps a secured/unsecured hour pair so their sum is at most 24.
 */
namespace BrareVan.LorbeRel.Vpn.Statistics.Utils;
internal static class BarChartPayloadUtils
{
    public static void ReduceTotalTo24Hours(ref int secured, ref int unsecured)
    {
        const int DayInHours = 24;
        var total = secured + unsecured;
        if (total <= DayInHours)
        {
            return;
        }

        // The excess comes out of unsecured first: 20 and 10 give 6 over, so unsecured becomes 4;
        // 26 and 3 give 5 over, more than unsecured, so the result is 0 unsecured and 24 secured.
        var over24Hours = total - DayInHours;
        if (over24Hours <= unsecured)
        {
            unsecured = unsecured - over24Hours;
            return;
        }

        unsecured = 0;
        secured = DayInHours;
    }
}
