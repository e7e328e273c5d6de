/*
 * Loads shipped scenario 3 and checks the DATA fields read by line position, the level lookups at
 * their bounds, and how unit flow utilities step at switch periods for the "Sim" and the "Opt"
 * mode. Each test loads its own copy, so the switch times changed in the last test do not reach
 * the others.
 */
using System;
using Xunit;

namespace EvdeBakim.Tests
{
    public class ScenarioTests
    {
        [Fact]
        public void Loads_the_shipped_scenario_by_line_position()
        {
            DATA data = Workspace.Load(3);

            Assert.Equal(3, data.problem_ID);
            Assert.Equal("MOD", data.Initial_Level_Coverage_Hospital_Care_Patients);
            Assert.Equal("HIGH", data.Impact_Level_Incentive_Home_Care_Institutions);
            // Each array holds one entry per group, and the scenario has two groups of each kind.
            Assert.Equal(new[] { 3, 3 }, data.num_pg_agents_p);
            Assert.Equal(new[] { 4, 4 }, data.num_rg_agents_r);
            Assert.Equal(new[] { 1, 1 }, data.num_ig_agents_i);
            // Decimal commas are read in MAIN's culture.
            Assert.Equal(0.1, data.std_buffer_ratio);
            Assert.Equal(new[] { 40.0, 20.0 }, data.std_cr_c);
            // Both array indexes are zero-based, so this is the third row and third column.
            Assert.Equal(0.8, data.Cap_Req_Coeff_Fn_j[2, 2]);
            Assert.Equal(0.3, data.U_p_i_mismatch_pg_ig[1, 0]);
            Assert.Equal(0.1, data.Ui_low_homecare_incentive_l[2]);
            Assert.Equal(4, data.num_t_opt);
            Assert.Equal(1000, data.Big_M3);
        }

        [Fact]
        public void Levels_take_the_first_bound_at_or_above_the_ratio_and_minus_one_past_the_last()
        {
            DATA data = Workspace.Load(3);

            // A ratio equal to a bound takes that bound's level, a value just above it takes the
            // next level, and a value past the last bound yields -1.
            Assert.Equal(0, data.Calculate_Efficiency_Gain_Level(data, 0.4, 1));
            Assert.Equal(1, data.Calculate_Efficiency_Gain_Level(data, 0.41, 1));
            Assert.Equal(2, data.Calculate_Efficiency_Gain_Level(data, 1, 1));
            Assert.Equal(-1, data.Calculate_Efficiency_Gain_Level(data, 1.01, 1));

            Assert.Equal(0, data.Calculate_Competition_Level(data, 0.5, 1));
            Assert.Equal(1, data.Calculate_Competition_Level(data, 0.51, 1));
            Assert.Equal(2, data.Calculate_Competition_Level(data, 1, 1));
            Assert.Equal(-1, data.Calculate_Competition_Level(data, 1.01, 1));
        }

        [Fact]
        public void Unit_utilities_take_the_impact_level_from_the_switch_period_itself()
        {
            // Every switch time is 3, the initial levels are MOD (0,3 at competition level 0) and
            // the impact levels HIGH (0,4).
            DATA data = Workspace.Load(3);
            // Only care type c and period t vary, and all three calls are read in "Sim" mode.
            Func<int, int, double>[] utilities =
            {
                (c, t) => data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", 0, 1, 1, c, 0, data, t),
                (c, t) => data.Calculate_Institutions_Unit_Cap_Flow_Utility("Sim", 0, 1, 1, c, 0, data, t),
                (c, t) => data.Calculate_Resources_Unit_Cap_Flow_Utility("Sim", 0, 1, 1, c, 0, data, t),
            };

            foreach (Func<int, int, double> utility in utilities)
            {
                for (int c = 0; c < data.num_c; c++)
                {
                    // Periods before the switch give equal values. At t = 3, the switch period
                    // itself, the value rises by HIGH minus MOD, 0,4 - 0,3 = 0,1, for every care
                    // type, and it stays there at t = 4.
                    Assert.Equal(utility(c, 1), utility(c, 2));
                    Assert.Equal(0.1, utility(c, 3) - utility(c, 2), 10);
                    Assert.Equal(utility(c, 3), utility(c, 4));
                }
            }
        }

        [Fact]
        public void The_simulation_and_the_optimization_each_switch_at_their_own_time()
        {
            DATA data = Workspace.Load(3);
            // Only the Opt switch times move to 5, so the Sim switch stays at 3.
            data.OptTime_Coverage_Hospital_Care_Patients = 5;
            data.OptTime_Incentive_Hospital_Care_Institutions = 5;
            data.OptTime_Incentive_Hospital_Care_Resources = 5;

            // In each pair, Sim and Opt differ only in the last term. Sim has already switched at
            // t = 3 and adds 0,4, while Opt, which switches at 5, still adds 0,3.
            Assert.Equal(0.2 + 0.3 + 0.4, data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", 0, 1, 1, 0, 0, data, 3), 10);
            Assert.Equal(0.2 + 0.3 + 0.3, data.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", 0, 1, 1, 0, 0, data, 3), 10);
            Assert.Equal(0.3 + 0.2 + 0.4, data.Calculate_Institutions_Unit_Cap_Flow_Utility("Sim", 0, 1, 1, 0, 0, data, 3), 10);
            Assert.Equal(0.3 + 0.2 + 0.3, data.Calculate_Institutions_Unit_Cap_Flow_Utility("Opt", 0, 1, 1, 0, 0, data, 3), 10);
            Assert.Equal(0.2 + 0.2 + 0.4, data.Calculate_Resources_Unit_Cap_Flow_Utility("Sim", 0, 1, 1, 0, 0, data, 3), 10);
            Assert.Equal(0.2 + 0.2 + 0.3, data.Calculate_Resources_Unit_Cap_Flow_Utility("Opt", 0, 1, 1, 0, 0, data, 3), 10);
        }
    }
}
