/*
 * Reads a key=value settings file into the file names, comparison period, output options and item
 * pairings that an engine uses for one comparison.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace LANNOLOR.TimeSeriesComparator.Data
{
    public class CompareData
    {
        public string FileName, ObsFileName, SimFileName, OutputPath, OutputTitle;
        public DateTime CompStartTime, CompEndTime;
        public bool IncludeOutput;
        public List<CombData> CombDataList = new List<CombData>();

        public void Load(string fileName)
        {
            FileName = fileName;
            // Relative paths are resolved against the settings file's folder rather than the
            // working directory, so "ObsFile=obs.dfs0" in /tmp/x/case.tsc gives /tmp/x/obs.dfs0,
            // while an absolute value is kept as it is by Path.Combine.
            string folder = Path.GetDirectoryName(Path.GetFullPath(fileName)), format = "yyyy-MM-dd HH:mm:ss";
            foreach (string line in File.ReadAllLines(fileName))
            {
                // The split is at the first '=', so a value may itself contain '='; lines without
                // one are skipped, unknown keys fall through the switch, and a repeated key
                // overwrites the earlier value.
                int spt = line.IndexOf('=');
                if (spt < 0)
                    continue;
                string value = line.Substring(spt + 1).Trim();
                switch (line.Substring(0, spt).Trim())
                {
                    case "ObsFile": ObsFileName = Path.Combine(folder, value); break;
                    case "SimFile": SimFileName = Path.Combine(folder, value); break;
                    // Times must match the format exactly, for example "2026-01-01 01:00:00";
                    // otherwise ParseExact throws a FormatException.
                    case "StartTime": CompStartTime = DateTime.ParseExact(value, format, CultureInfo.InvariantCulture); break;
                    case "EndTime": CompEndTime = DateTime.ParseExact(value, format, CultureInfo.InvariantCulture); break;
                    case "IncludeOutput": IncludeOutput = bool.Parse(value); break;
                    case "OutputPath": OutputPath = Path.Combine(folder, value); break;
                    case "OutputTitle": OutputTitle = value; break;
                    case "Comb":
                        // A Comb value is obsName;simName;obsNo;simNo;used, such as
                        // "Level;Level;1;2;true"; fewer than five fields throw, and each Comb line
                        // appends, so the first pairing gets Index 1.
                        string[] f = value.Split(';');
                        CombDataList.Add(new CombData(f[0], f[1], Int32.Parse(f[2]), Int32.Parse(f[3]),
                            CombDataList.Count + 1, bool.Parse(f[4])));
                        break;
                }
            }
        }
    }
}
