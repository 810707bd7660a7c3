/*
 * Runs the tscompare program end to end on small generated files, checks the statistics it logs
 * and the dfs0 it writes, and checks that a second simulation can be chosen on the command line
 * and that error messages appear. Every test writes its files to a fresh temporary folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

public class TscompareTests
{
    private readonly string dir = Directory.CreateTempSubdirectory().FullName;

    public TscompareTests()
    {
        // The period runs from 01:00 to 07:00, so the observation at 00:00 is outside it, and the
        // one at 07:00 lies after the last simulation step.
        Dfs0("obs", "Level", "00\t7", "01\t1", "02\t2", "03\t3", "04\t5", "07\t9");
        Dfs0("sim", "Flow\tLevel", "00\t0\t2", "03\t0\t2", "06\t0\t8");
    }

    private string Dfs0(string name, string items, params string[] hours)
    {
        string path = Path.Combine(dir, name + ".dfs0");
        // "04\t5" becomes "2026-01-01 04:00:00\t5"; the name is prepended last, so it ends up as
        // the title line above the header.
        File.WriteAllLines(path, hours.Select(h => "2026-01-01 " + h.Insert(2, ":00:00")).Prepend("Time\t" + items).Prepend(name));
        return path;
    }

    private string Tsc(string comb = "2;true")
    {
        string path = Path.Combine(dir, "case.tsc");
        File.WriteAllText(path, "ObsFile=obs.dfs0\nSimFile=sim.dfs0\nStartTime=2026-01-01 01:00:00\nEndTime=2026-01-01 07:00:00\n"
            + "IncludeOutput=true\nOutputPath=out\nOutputTitle=t\nComb=Level;Level;1;" + comb);
        return path;
    }

    private static string Run(params string[] args)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        // The result is the entry point's return value, then a space, then everything written to
        // the console, so "1 ..." means it returned 1.
        return Assembly.Load("tscompare").EntryPoint.Invoke(null, new object[] { args }) + " " + output;
    }

    [Fact]
    public void ComparesThePeriodAndWritesLogAndOutput()
    {
        Assert.StartsWith("1 Run engine successful:", Run(Tsc()));
        // Pairs with simulation item 2 are (1,2), (2,2), (3,2) and (5,4), the last interpolated
        // between 2 at 03:00 and 8 at 06:00, giving differences 1, 0, -1, -1.
        Assert.Contains("Points: 4\n  Bias: -0.2500\n  MAE: 0.7500\n  RMSE: 0.8660\n  R: 0.8783\n  NSE: 0.6571\n",
            File.ReadAllText(Path.Combine(dir, "case.log")));
        Assert.Contains("04:00:00\t5\t4\t-1\n", File.ReadAllText(Path.Combine(dir, "out", "t_1.dfs0")));
    }

    [Fact]
    public void ComparesAnotherSimulationByItemNameOverTheCommonPeriod()
    {
        string other = Dfs0("other", "Level", "02\t3", "04\t5");
        Dfs0("sim", "Level");
        // The other file covers 02:00 to 04:00, which gives simulated values 3, 4, 5 against
        // observed 2, 3, 5, so there are 3 points and a bias of 2/3.
        Assert.Contains("Simulation: Level (item 1)\n  Points: 3\n  Bias: 0.6667\n", Run(Tsc(), "-sim", other));
    }

    [Fact]
    public void ReportsErrors()
    {
        Assert.Contains("Invalid parameters.", Run());
        Assert.Contains("Invalid sim file", Run(Tsc(), "-sim", "none.dfs0"));
        // A pairing marked false is reported as an error in the settings file.
        Assert.StartsWith("-1 Error in the TSC file", Run(Tsc("2;false")));
        // The simulation has only two items, so item 3 fails the range check in RunEngine, and its
        // message names the observation item first.
        Assert.StartsWith("-1 Error running engine: \n\tNo item 1 in ", Run(Tsc("3;true")));
        Assert.Contains("No common period", Run(Tsc(), "-sim", Dfs0("late", "Level", "09\t1")));
        // The observation file is rewritten with no time steps, so DfsFileInfo cannot read a first
        // time and leaves IsValid false.
        Dfs0("obs", "Level");
        Assert.Contains("Invalid observation file", Run(Tsc()));
    }
}
