using System;
using System.IO;
using System.Linq;
using Xunit;

namespace EvdeBakim.Tests
{
    public class SimulationTests
    {
        [Fact]
        public void A_replication_reports_a_care_plan_for_every_entering_patient()
        {
            DATA data = Workspace.Load(3);

            new SIMULATION(3, data, new Random(1), 1, 2);

            string[] report = File.ReadAllLines(Assert.Single(Directory.GetFiles("Docs/Outputs", "Sim_Report_P3_R1_*.csv")));
            double[] homecare = Workspace.Row(report, "P_Total_Homecare;");
            double[] hospital = Workspace.Row(report, "P_Total_Hospital;");
            Assert.Equal(data.num_t_sim, homecare.Length);
            for (int t = 0; t < data.num_t_sim; t++)
            {
                Assert.Equal(data.tot_p_agents, homecare[t] + hospital[t]);
            }
            Assert.All(Workspace.Row(report, "Total_Utility;"), u => Assert.True(u > 0));
        }
    }
}
