/*
 * Formats an engine's pairing and the statistics of its comparator as indented lines, with numbers
 * printed to four decimals in the invariant culture.
 */
using System.Globalization;

namespace LANNOLOR.TimeSeriesComparator.Data
{
    public class CompareResults
    {
        private readonly TSCEngine engine;

        public CompareResults(TSCEngine engine)
        {
            this.engine = engine;
        }

        public string ShowResults()
        {
            CombData data = engine.CombData;
            TSComparator tsc = engine.TSComparator;
            // The statistics are computed when read, and Average throws on an empty sequence, so
            // this should only follow a RunEngine call that returned true.
            return string.Format(CultureInfo.InvariantCulture, "  Observation: {0} (item {1})\n  Simulation: {2} (item {3})\n"
                + "  Points: {4}\n  Bias: {5:F4}\n  MAE: {6:F4}\n  RMSE: {7:F4}\n  R: {8:F4}\n  NSE: {9:F4}\n",
                data.ObsItem, data.ObsItemNo, data.SimItem, data.SimItemNo, tsc.Count, tsc.Bias, tsc.MAE, tsc.RMSE, tsc.R, tsc.NSE);
        }
    }
}
