/*
 * Reads the observation and simulation files and walks the observation times inside the period.
 * For each time it takes the simulation value at that moment, interpolating between neighbouring
 * steps, and adds the triple to TSComparator, whose statistics and output come from those lists.
 */
using System;
using Dfs;

namespace LANNOLOR.TimeSeriesComparator.Data
{
    // pairs each observation in the period with the simulation interpolated at its time
    public class TSCEngine
    {
        private readonly CompareData compareData;

        public CombData CombData;
        public TSComparator TSComparator = new TSComparator();

        public TSCEngine(CompareData cd, CombData data)
        {
            compareData = cd;
            CombData = data;
        }

        public bool RunEngine(ref string error)
        {
            Dfs0File obs = Dfs0File.Read(compareData.ObsFileName);
            Dfs0File sim = Dfs0File.Read(compareData.SimFileName);
            // Item numbers in CombData are one-based; here they become array indexes, so item 2 is
            // the second value of each row.
            int obsItem = CombData.ObsItemNo - 1, simItem = CombData.SimItemNo - 1;
            if (obsItem < 0 || obsItem >= obs.Items.Count || simItem < 0 || simItem >= sim.Items.Count)
            {
                error = string.Format("No item {0} in {1} or no item {2} in {3}", CombData.ObsItemNo,
                    compareData.ObsFileName, CombData.SimItemNo, compareData.SimFileName);
                return false;
            }
            // Start and end of the period are both inclusive.
            for (int i = 0; i < obs.Times.Count; ++i)
            {
                DateTime time = obs.Times[i];
                if (time < compareData.CompStartTime || time > compareData.CompEndTime)
                    continue;
                // The search assumes simulation times ascend and finds the first step at or after
                // the observation time.
                int j = sim.Times.FindIndex(t => t >= time);
                // A time after the last simulation step gives -1, and one before the first step
                // gives 0 with no earlier step to interpolate from; both are skipped, while an
                // exact match on the first step is kept.
                if (j < 0 || (j == 0 && sim.Times[0] > time))
                    continue;
                double value = sim.Values[j][simItem];
                if (sim.Times[j] > time)
                {
                    double before = sim.Values[j - 1][simItem];
                    // This is linear interpolation by elapsed seconds: an observation at 04:00
                    // between simulation values 2 at 03:00 and 8 at 06:00 gives 2 + 6 * 3600 /
                    // 10800 = 4.
                    value = before + (value - before) * (time - sim.Times[j - 1]).TotalSeconds
                        / (sim.Times[j] - sim.Times[j - 1]).TotalSeconds;
                }
                TSComparator.Times.Add(time);
                TSComparator.ObsValues.Add(obs.Values[i][obsItem]);
                TSComparator.SimValues.Add(value);
            }
            // Pairs are added only on success paths, so zero pairs mean no observation fell both
            // in the period and within the simulation's span.
            if (TSComparator.Count == 0)
            {
                error = "No observation in the period and the simulation's time span.";
                return false;
            }
            return true;
        }
    }
}
