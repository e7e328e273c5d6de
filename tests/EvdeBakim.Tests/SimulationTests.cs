/*
 * Runs scenario 3 through one full replication and checks that every patient has a care plan in
 * every period. It then steps one entering patient through capacity allocation by hand and checks
 * that the realized utility gain equals the utility-weighted capacity added, divided by the scaled
 * requirement.
 */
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
                // Home care plus hospital counts must equal tot_p_agents in every simulated
                // period, so no patient is left without a plan.
                Assert.Equal(data.tot_p_agents, homecare[t] + hospital[t]);
            }
            Assert.All(Workspace.Row(report, "Total_Utility;"), u => Assert.True(u > 0));
        }

        [Fact]
        public void The_realized_utility_gain_averages_the_utilities_over_the_scaled_requirement()
        {
            DATA data = Workspace.Load(3);
            // The set-up builds institutions and groupings, resources, contracts, first-period
            // levels and then the period-1 entering patients. The allocation below reads the
            // levels at period index 0.
            SIMSYSTEM sim = new SIMSYSTEM(data, 1);
            sim.Create_Institution_Agents_and_CapGroupings(data);
            sim.Create_Resource_Agents(data);
            sim.Initialize_Resource_Capacity_Contracts_OnebyOne(data, sim, null, new Random(1));
            sim.Initialize_Efficiency_Gains_Levels_for_First_Period(data);
            sim.Initialize_Competition_Levels_for_First_Period(data);
            sim.Create_Entering_Pat_Agents_CPAs_CRs_t(data, 1);
            CarePlanAlt cpa = sim.Entering_Patients[0].Alt_CP_List[0];
            // The third efficiency level scales the requirement by 0,8.
            sim.Ins_Efficiency_Gains_Levels_ig_t[cpa.the_ins.IG_Type - 1, 0] = 2;
            // These are the level-1 groupings of the plan's institution for its care type across
            // all resource groups, at period index 0.
            CapGrouping[] level1 = Enumerable.Range(0, data.num_rg).Select(r => cpa.the_ins.CapGrouping_array[0, cpa.CPA_Type - 1, r, 0]).ToArray();
            // Capturing the utilized capacity first leaves only what this allocation adds in the
            // difference below.
            double[] before = level1.Select(cg => cg._Utilized_Cap).ToArray();

            sim.Capacity_Allocation_for_Real_and_Hiring_Firing(cpa, data, 1, new Random(1));

            double weighted = Enumerable.Range(0, data.num_rg).Sum(r => level1[r]._Utility_Value_for_Pat * (level1[r]._Utilized_Cap - before[r]));
            Assert.True(weighted > 0);
            // With weighted 16 and standard_cr 40, the gain is 16 / (40 × 0,8) = 0,5. The
            // comparison holds to six decimal places.
            Assert.Equal(weighted / (cpa.the_cr.standard_cr * 0.8), cpa.Realized_Utility_Gain, 6);
        }
    }
}
