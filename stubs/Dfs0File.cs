// Stand-in for DHI's DFS library, which no registry serves: a dfs0 kept as tab-separated text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dfs
{
    public class Dfs0File
    {
        private const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

        public string Title;
        public List<string> Items = new List<string>();
        public List<DateTime> Times = new List<DateTime>();
        public List<double[]> Values = new List<double[]>();  // a value an item, a row a time step

        public static Dfs0File Read(string fileName)
        {
            string[] lines = File.ReadAllLines(fileName);
            Dfs0File file = new Dfs0File { Title = lines[0] };
            file.Items.AddRange(lines[1].Split('\t').Skip(1));
            foreach (string line in lines.Skip(2))
            {
                string[] cells = line.Split('\t');
                file.Times.Add(DateTime.ParseExact(cells[0], TimeFormat, CultureInfo.InvariantCulture));
                file.Values.Add(cells.Skip(1).Select(c => double.Parse(c, CultureInfo.InvariantCulture)).ToArray());
            }
            return file;
        }

        public void Write(string fileName)
        {
            List<string> lines = new List<string> { Title, "Time\t" + string.Join("\t", Items) };
            for (int i = 0; i < Times.Count; ++i)
                lines.Add(Times[i].ToString(TimeFormat, CultureInfo.InvariantCulture) + "\t"
                    + string.Join("\t", Values[i].Select(v => v.ToString(CultureInfo.InvariantCulture))));
            File.WriteAllLines(fileName, lines);
        }
    }
}
