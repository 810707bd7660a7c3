using System;
using System.Collections.Generic;
using Dfs;

namespace LANNOLOR.TimeSeriesComparator.Data
{
    // the items ("N: name", N from 1) and time span of a dfs0 file
    public class DfsFileInfo
    {
        public bool IsValid;
        public List<string> ItemList = new List<string>();
        public DateTime StartTime, EndTime;

        public DfsFileInfo(string fileName)
        {
            // Any exception leaves IsValid false, for example a missing file or a file with no
            // time steps, where Times[0] throws. Items added before it stay in ItemList.
            try
            {
                Dfs0File file = Dfs0File.Read(fileName);
                for (int i = 0; i < file.Items.Count; ++i)
                    ItemList.Add((i + 1) + ": " + file.Items[i]);
                StartTime = file.Times[0];
                EndTime = file.Times[file.Times.Count - 1];
                IsValid = ItemList.Count > 0;
            }
            catch (Exception)
            {
                // IsValid stays false
            }
        }
    }
}
