using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

// The program's paths are relative to the working directory, which is one for the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvdeBakim.Tests
{
    /// <summary>
    /// Lays out a fresh folder as the program expects to start in, makes it the working directory,
    /// and loads a scenario as MAIN does, in MAIN's culture.
    /// </summary>
    static class Workspace
    {
        public static DATA Load(int runID)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("tr-TR");
            string dir = Path.Combine(Path.GetTempPath(), "EvdeBakim.Tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "Docs", "Outputs"));
            Directory.CreateDirectory(Path.Combine(dir, "models_solutions"));
            Directory.CreateDirectory(Path.Combine(dir, "Docs", "Inputs"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Inputs")))
            {
                File.Copy(file, Path.Combine(dir, "Docs", "Inputs", Path.GetFileName(file)));
            }
            Directory.SetCurrentDirectory(dir);

            DATA data = new DATA(runID);
            data.divider = 3000;
            return data;
        }

        /// <summary>The values of the first report row that starts with this prefix.</summary>
        public static double[] Row(string[] lines, string prefix)
        {
            string row = lines.First(x => x.StartsWith(prefix));
            return row.Substring(prefix.Length).Split(';', StringSplitOptions.RemoveEmptyEntries).Select(x => double.Parse(x, new CultureInfo("tr-TR"))).ToArray();
        }
    }
}
