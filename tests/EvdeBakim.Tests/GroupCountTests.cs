/*
 * Runs scenario 4, whose patient, resource and institution group counts all differ, through one
 * simulation replication and through the central optimization. It then checks that groupings and
 * report rows are sized by the right count. Each test calls Workspace.Load, which switches to a
 * fresh working folder, so the report files found by pattern come only from that test's run.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace EvdeBakim.Tests
{
    public class GroupCountTests
    {
        [Fact]
        public void A_replication_runs_with_more_patient_groups_than_resource_groups()
        {
            DATA data = Workspace.Load(4);

            new SIMULATION(4, data, new Random(1), 1, 2);

            // Assert.Single fails if the run wrote no matching report or more than one.
            string[] report = File.ReadAllLines(Assert.Single(Directory.GetFiles("Docs/Outputs", "Sim_Report_P4_R1_*.csv")));
            Assert.All(Workspace.Row(report, "Total_Utility;"), u => Assert.True(u > 0));
        }

        [Fact]
        public void The_central_model_serves_and_reports_group_counts_that_all_differ()
        {
            // Scenario 4: 4 patient groups, 3 resource groups, 2 institution groups.
            DATA data = Workspace.Load(4);
            SIMULATION model1 = new SIMULATION(4, data, new Random(1));
            OPTIMIZATION Ox = new OPTIMIZATION(data);

            Ox.Central_Optimization(4, data, model1);

            foreach (I_Group ig in Ox.Central_Opt_Model.Ins_Group_List)
            {
                // Level-1 groupings need one outgoing transfer per patient group; here that is
                // four, one more than the resource groups.
                foreach (CG_Group cg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    Assert.Equal(data.num_pg, cg.out_transfers_list.Count);
                }
                // Level-2 grouping types must be exactly 1 to num_pg, in that order.
                Assert.Equal(Enumerable.Range(1, data.num_pg), ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2).Select(x => x.CapGrouping_Type).Distinct());
            }

            string[] report = File.ReadAllLines(Assert.Single(Directory.GetFiles("Docs/Outputs", "Optimization_Report_P4_at_k_0_m0_*.csv")));
            foreach (string section in new[] { "_Hospital_Cap;", "_HomeCare_Cap;", "_Hospital_Alloc;", "_HomeCare_Alloc;" })
            {
                // In every section, the IG_Total value for each optimization period must equal the
                // sum of the rows IG_1 to IG_num_ig, to six decimal places.
                double[] total = Workspace.Row(report, "0;0;IG_Total" + section);
                for (int t = 0; t < data.num_t_opt; t++)
                {
                    Assert.Equal(total[t], Enumerable.Range(1, data.num_ig).Sum(i => Workspace.Row(report, "0;0;IG_" + i + section)[t]), 6);
                }
            }
            // A row for the last institution group shows that the report's loop reaches num_ig.
            Assert.Contains(report, row => row.StartsWith("0;0;IG_" + data.num_ig + "_Utilized/Contracted;"));
        }
    }
}
