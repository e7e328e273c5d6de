/*
 * Runs shipped scenario 3 once, first through the central optimization and then through the
 * iterated framework, and shares the result through a class fixture. The tests then check
 * objectives, the model and solution files written, capacity bounds, the delta bound between
 * phases and the delta schedule in the summary report. The fixture calls Central_Optimization
 * before Optimization_Framework.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Xunit;

namespace EvdeBakim.Tests
{
    /// <summary>
    /// The shipped scenario through the optimization as MAIN joins it, once for all tests of the
    /// class. A third iteration is run so that the delta schedule reaches final_delta.
    /// </summary>
    public class OptimizationRun
    {
        internal readonly DATA data;
        internal readonly OPTIMIZATION Ox;
        internal readonly string dir;

        public OptimizationRun()
        {
            data = Workspace.Load(3);
            data.max_k = 3;
            SIMULATION model1 = new SIMULATION(3, data, new Random(1));
            Ox = new OPTIMIZATION(data);
            Ox.Central_Optimization(3, data, model1);
            Ox.Optimization_Framework(3, data, model1);
            // Tests build paths from this folder rather than the current directory, which any
            // later Workspace.Load moves elsewhere.
            dir = Directory.GetCurrentDirectory();
        }
    }

    public class OptimizationTests : IClassFixture<OptimizationRun>
    {
        readonly OptimizationRun run;

        public OptimizationTests(OptimizationRun run) { this.run = run; }

        string[] Summary(int k, int m)
        {
            // The file name ends in a wildcard part, and First takes whichever matching summary
            // comes first.
            return File.ReadAllLines(Directory.GetFiles(Path.Combine(run.dir, "Docs/Outputs"), "Temp_Summary_P3_at_k_" + k + "_m" + m + "_*.csv").First());
        }

        [Fact]
        public void The_central_model_solves_and_its_row_carries_the_objective()
        {
            OPT_MODEL central = run.Ox.Central_Opt_Model;

            Assert.True(central.Objective_Value > 0);
            Assert.True(File.Exists(Path.Combine(run.dir, "models_solutions/central_opt_p3.lp")));
            Assert.True(File.Exists(Path.Combine(run.dir, "soln_central_opt_p3.lp")));
            Assert.StartsWith("0;0;" + central.Objective_Value.ToString(new CultureInfo("tr-TR")) + ";", Summary(0, 0)[1]);
        }

        [Fact]
        public void Resource_capacity_is_recorded_on_the_scale_of_the_contracts_it_bounds()
        {
            OPT_MODEL central = run.Ox.Central_Opt_Model;

            for (int rg = 0; rg < run.data.num_rg; rg++)
            {
                for (int t = 0; t < run.data.num_t_opt; t++)
                {
                    // Available capacity is std_cap_rg times the agent count of that resource
                    // group, and contracted capacity may exceed it only by 1e-6.
                    Assert.Equal(run.data.std_cap_rg * run.data.num_rg_agents_r[rg], central.Available_Resource_Capacity_rg_t[rg, t], 6);
                    Assert.True(central.Contracted_Resource_Capacity_rg_t[rg, t] <= central.Available_Resource_Capacity_rg_t[rg, t] + 1e-6);
                }
            }
        }

        [Fact]
        public void Every_phase_of_every_iteration_solves()
        {
            for (int k = 1; k <= run.data.max_k; k++)
            {
                for (int m = 1; m <= run.data.num_m; m++)
                {
                    // Opt_Framework_Array is zero-based, so iteration k, phase m sits at [k - 1, m
                    // - 1].
                    Assert.True(run.Ox.Opt_Framework_Array[k - 1, m - 1].Objective_Value > 0);
                    Assert.True(File.Exists(Path.Combine(run.dir, "models_solutions/model_p3_k" + k + "_m" + m + ".lp")));
                    Assert.True(File.Exists(Path.Combine(run.dir, "soln_framework_opt_p3_k" + k + "_m" + m + ".lp")));
                }
            }
        }

        [Fact]
        public void A_later_phase_keeps_each_patient_group_within_delta_of_the_earlier_phase()
        {
            OPT_MODEL first = run.Ox.Opt_Framework_Array[0, 0], second = run.Ox.Opt_Framework_Array[0, 1];

            for (int pg = 0; pg < run.data.num_pg; pg++)
            {
                for (int t = 0; t < run.data.num_t_opt; t++)
                {
                    // With initial_delta 0,1, a phase-1 value of 50 requires at least 45 in phase
                    // 2, with 1e-6 allowed for solver rounding.
                    Assert.True(second.PatGroup_Obj_Values_pg_t[pg, t] >= (1 - run.data.initial_delta) * first.PatGroup_Obj_Values_pg_t[pg, t] - 1e-6);
                }
            }
        }

        [Fact]
        public void Delta_drops_by_the_decrement_each_iteration_and_is_held_at_final_delta()
        {
            // Skips the first two lines of the last summary and parses the sixth field of each row
            // in tr-TR, so decimal commas read correctly.
            double[] deltas = Summary(3, 3).Skip(2).Select(row => double.Parse(row.Split(';')[5], new CultureInfo("tr-TR"))).ToArray();

            // Nine rows, three phases for each of three iterations. Delta goes from 0,1 down by
            // 0,04 to 0,06, and the next step would give 0,02, so it is held at 0,05. Rounding to
            // ten places removes the float error of 0,1 - 0,04.
            Assert.Equal(new[] { 0.1, 0.1, 0.1, 0.06, 0.06, 0.06, 0.05, 0.05, 0.05 }, deltas.Select(d => Math.Round(d, 10)));
        }
    }
}
