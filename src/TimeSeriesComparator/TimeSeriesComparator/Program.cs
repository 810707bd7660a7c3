/*
 * Loads a time series comparison definition from a .tsc file, checks its observation and
 * simulation dfs files, and runs one comparison per used combination, printing the results and
 * writing them to a log. With the optional "-sim" argument, the stored simulation file is
 * replaced. The combination list is then rebuilt against the new file's items, and the comparison
 * period is narrowed to the span both files cover. Main returns 1 on success and -1 on any
 * failure.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LANNOLOR.TimeSeriesComparator.Data;

#endregion

namespace TimeSeriesComparatorConsole
{
    class Program
    {
        static int Main(string[] args)
        {
            if (isValidArgs(args))
            {
                CompareData cd = new CompareData();
                cd.Load(args[0].Trim());
                DfsFileInfo obs = new DfsFileInfo(cd.ObsFileName);
                DfsFileInfo sim = new DfsFileInfo(cd.SimFileName);
                if (!obs.IsValid)
                {
                    Console.WriteLine("Invalid observation file: " + cd.ObsFileName);
                    return -1;
                }
                // A broken stored simulation file is tolerated when a replacement is supplied,
                // because the replacement is loaded and checked below instead.
                if (!sim.IsValid && args.Length != 3)
                {
                    Console.WriteLine("Invalid simulation file: " + cd.SimFileName);
                    return -1;
                }
                if(args.Length == 3)
                {
                    // Here args[1] is "-sim" and args[2] is an existing .dfs0 path, as checked by
                    // isValidArgs.
                    cd.SimFileName = args[2].Trim();
                    sim = new DfsFileInfo(cd.SimFileName);
                    if (!sim.IsValid)
                    {
                        Console.WriteLine("Invalid simulation file: " + cd.SimFileName);
                        return -1;
                    }
                    // The combinations must be rematched to the new file's item numbers before the
                    // engine runs, because the old list refers to the replaced simulation file.
                    if (!UpdateCombination(cd, sim))
                        return -1;
                    DateTime dtStart;
                    DateTime dtEnd;
                    if (GetOverlapTime(out dtStart, out dtEnd, obs, sim))
                    {
                        cd.CompStartTime = dtStart;
                        cd.CompEndTime = dtEnd;
                    }
                    else
                    {
                        Console.WriteLine("No common period of time between observation and simulation files.");
                        return -1;
                    }
                }
                if (!RunEngine(cd, obs))
                    return -1;
            }
            else
            {
                ShowPrompt();
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// Each simulation item string is taken as "number: name": the number comes before the
        /// colon and the name starts two characters after it. Combinations are matched by name,
        /// ignoring case. A later name match replaces an earlier one, unless the earlier one also
        /// has the same item number, which ends the search. Example: item "2: Flow" against
        /// combinations Flow (sim item 1) and Flow (sim item 2) first builds one with index 1, then
        /// replaces it with index 2 and stops. Items with no match are dropped.
        /// </summary>
        private static bool UpdateCombination(CompareData cd, DfsFileInfo sim)
        {
            List<CombData> lstSelectedCombData = new List<CombData>();
            for (int i = 0; i < sim.ItemList.Count; ++i)
            {
                var tmp = sim.ItemList[i];
                int spt = tmp.IndexOf(':');
                int index = Int32.Parse(tmp.Substring(0, spt));
                string itemName = tmp.Substring(spt + 2);
                CombData combinationData = null;
                for (int j = 0; j < cd.CombDataList.Count; ++j)
                {
                    var comb = cd.CombDataList[j];
                    if (comb.SimItem.ToLower() == itemName.ToLower())
                    {
                        combinationData = new CombData(comb.ObsItem, itemName, comb.ObsItemNo,
                            index, j + 1, comb.isUsed);
                        if (comb.SimItemNo == index)
                            break;
                    }
                }
                if (combinationData != null)
                    lstSelectedCombData.Add(combinationData);
            }
            if (lstSelectedCombData.Count == 0)
            {
                Console.WriteLine("New Simulation file doesn't contain right item to compare.");
                return false;
            }
            // The combination list is replaced only when at least one item matched, so a failed
            // match leaves the loaded list unchanged.
            cd.CombDataList = lstSelectedCombData;
            return true;
        }

        private static bool isValidArgs(string[] args)
        {
            // Only one argument (the .tsc file) or three (.tsc, "-sim", .dfs0) are accepted.
            if (args.Length != 1 && args.Length != 3)
                return false;
            string tsc = args[0].Trim();
            if (Path.GetExtension(tsc).ToLower() == ".tsc" && File.Exists(tsc))
            {
                if (args.Length == 1)
                    return true;
                // The switch is compared without trimming, so surrounding spaces make it fail.
                if (args[1].ToLower() == "-sim")
                {
                    if (Path.GetExtension(args[2].Trim()).ToLower() == ".dfs0" && File.Exists(args[2].Trim()))
                        return true;
                    else
                    {
                        Console.WriteLine("Invalid sim file or file doesn't exist: " + args[2].Trim());
                        return false;
                    }
                }
                else
                    return false;
            }
            else
            {
                Console.WriteLine("Invalid tsc file or file doesn't exist: " + tsc);
                return false;
            }
        }

        private static void ShowPrompt()
        {
            Console.WriteLine("Invalid parameters.");
            Console.WriteLine("  tscompare.exe target.tsc [-sim simulation.dfs0]");
        }

        private static bool RunEngine(CompareData cd, DfsFileInfo dfsFile)
        {
            // Only combinations flagged as used are run, and a null list is treated like an empty
            // one.
            var listUsed = cd.CombDataList == null ? null : cd.CombDataList.FindAll(l => l.isUsed);
            if (listUsed != null && listUsed.Count > 0)
            {
                StringBuilder sb = new StringBuilder();
                bool success = true;
                for (int i = 0; i < listUsed.Count; ++i)
                {
                    CombData data = listUsed[i];
                    TSCEngine engine = new TSCEngine(cd, data);
                    string error = string.Empty;
                    // The first failing combination stops the whole run, so nothing is printed or
                    // logged. Any output dfs0 files written for earlier combinations stay on disk.
                    if (engine.RunEngine(ref error))
                    {
                        sb.AppendLine(string.Format("Comparison {0}: ", data.Index));
                        CompareResults rs = new CompareResults(engine);
                        sb.Append(rs.ShowResults());
                        sb.AppendLine();
                        if (cd.IncludeOutput)
                            engine.TSComparator.WriteOutputDfs0File(cd.OutputPath, cd.OutputTitle, data.Index);
                    }
                    else
                    {
                        Console.WriteLine("Error running engine: \n\t" + error);
                        success = false;
                        break;
                    }
                }
                if (success)
                {
                    Console.WriteLine("Run engine successful:\n");
                    Console.Write(sb.ToString());
                    // The log goes beside the .tsc file, with the same name and the extension
                    // "log".
                    File.WriteAllText(Path.ChangeExtension(cd.FileName, "log"), sb.ToString());
                    return true;
                }
            }
            else
            {
                Console.WriteLine("Error in the TSC file: need at least one combination to compare.");
            }
            return false;
        }

        /// <summary>
        /// calculate the overlapping time period between observation and simulation
        /// </summary>
        private static bool GetOverlapTime(out DateTime start, out DateTime end, DfsFileInfo obs, DfsFileInfo sim)
        {
            // Both outputs stay at DateTime.MinValue when false is returned.
            start = DateTime.MinValue;
            end = DateTime.MinValue;
            // Spans that only touch at an end point count as having no overlap, and an unset start
            // time (MinValue) in either file also rejects the pair.
            if (sim.StartTime >= obs.EndTime || (sim.EndTime <= obs.StartTime)
                || sim.StartTime <= DateTime.MinValue || obs.StartTime <= DateTime.MinValue)
                return false;
            if (obs.EndTime > sim.StartTime)
            {
                // The overlap runs from the later start to the earlier end. Example: observation
                // hours 0 to 10 and simulation hours 5 to 20 give 5 to 10.
                start = (obs.StartTime > sim.StartTime ? obs.StartTime : sim.StartTime);
                end = (obs.EndTime > sim.EndTime ? sim.EndTime : obs.EndTime);
            }
            else if (sim.EndTime > obs.StartTime)
            {
                start = (sim.StartTime > obs.StartTime ? sim.StartTime : obs.StartTime);
                end = (sim.EndTime > obs.EndTime ? obs.EndTime : sim.EndTime);
            }
            return true;
        }
    }
}
