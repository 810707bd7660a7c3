/*
 * Keeps index-aligned lists of times, observed values and simulated values for one pairing,
 * derives error and fit statistics from them on every read, and can write the pairs out as a
 * three-item dfs0 file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Dfs;

namespace LANNOLOR.TimeSeriesComparator.Data
{
    // the pairs of one combination and their statistics
    public class TSComparator
    {
        public List<DateTime> Times = new List<DateTime>();
        public List<double> ObsValues = new List<double>(), SimValues = new List<double>();

        public int Count { get { return Times.Count; } }
        /// <summary>
        /// Differences are simulation minus observation, so a negative bias means the simulation is
        /// lower on average; for differences 1, 0, -1, -1 the bias is -0.25 and the MAE is 0.75.
        /// </summary>
        public double Bias { get { return Differences.Average(); } }
        public double MAE { get { return Differences.Average(Math.Abs); } }
        public double RMSE { get { return Math.Sqrt(Differences.Average(d => d * d)); } }
        /// <summary>
        /// NSE compares the squared errors with the spread of the observations around their mean:
        /// squared errors summing to 3 against a spread of 8.75 give 1 - 3 / 8.75 = 0.6571, and a
        /// perfect match gives 1.
        /// </summary>
        public double NSE { get { return 1 - Differences.Sum(d => d * d) / SumOfSquares(ObsValues); } }

        public double R
        {
            get
            {
                double obsMean = ObsValues.Average(), simMean = SimValues.Average();
                // This is Pearson's correlation: it sums the products of each pair's deviations
                // from the two means and divides by the root of the product of both sums of
                // squares.
                return ObsValues.Select((o, i) => (o - obsMean) * (SimValues[i] - simMean)).Sum()
                    / Math.Sqrt(SumOfSquares(ObsValues) * SumOfSquares(SimValues));
            }
        }

        /// <summary>
        /// The difference at each index pairs entries with the same index, so SimValues and
        /// ObsValues must be filled in step, as RunEngine does.
        /// </summary>
        private IEnumerable<double> Differences { get { return SimValues.Select((s, i) => s - ObsValues[i]); } }

        private static double SumOfSquares(List<double> values)
        {
            double mean = values.Average();
            return values.Sum(v => (v - mean) * (v - mean));
        }

        public void WriteOutputDfs0File(string path, string title, int index)
        {
            // The output folder is created if missing, and the file is named title_index, for
            // example out/t_1.dfs0; its Times refers to this comparator's list rather than to a
            // copy.
            Directory.CreateDirectory(path);
            Dfs0File file = new Dfs0File { Title = title, Items = { "Observation", "Simulation", "Difference" }, Times = Times };
            for (int i = 0; i < Count; ++i)
                file.Values.Add(new[] { ObsValues[i], SimValues[i], SimValues[i] - ObsValues[i] });
            file.Write(Path.Combine(path, title + "_" + index + ".dfs0"));
        }
    }
}
