/*
 * Positions an average line and its label on a chart canvas, where y grows downward from the top.
 */
using System;

namespace BrareVan.UI.BarChart.Controls.Helpers
{
    internal static class AverageLineHelper
    {
        private const int TextAndLineGap = 8;

        public static double CalculateAvgLineYPosition(double canvasHeight, double maxValue, double avgValue)
        {
            if (canvasHeight <= 0) return 0;
            if (maxValue < avgValue) throw new ArgumentOutOfRangeException(nameof(maxValue), maxValue, "maxValue must be greater than or equal to avgValue");
            if (avgValue < 0) throw new ArgumentOutOfRangeException(nameof(avgValue), avgValue, "avgValue must be greater than zero");
            if (maxValue == 0) return canvasHeight;

            // Height 200, max 50 and avg 10 give 200 * (1 - 0.2) = 160; an avg equal to max puts
            // the line at 0.
            return canvasHeight * (1.0 - avgValue / maxValue);
        }

        public static double CalculateLabelTopPosition(double labelHeight, double avgLineYPosition)
            => avgLineYPosition - labelHeight / 2;

        public static double CalculateLabelLeftPosition(double labelWidth)
            => -labelWidth - TextAndLineGap;
    }
}
