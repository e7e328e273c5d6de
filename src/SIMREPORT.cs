/*
 * Collects per-period statistics from one SIMSYSTEM run and writes them as a single
 * semicolon-separated CSV report. The constructor sizes every statistics array from DATA.
 * Record_Simulation_Statistics is then called once per simulated period to fill that period's
 * column from the model's patients, institutions and resources. Simulation_Reporter opens the
 * output file, calls the five Report_ methods in a fixed order, appends the performance-measure
 * tables and closes the file. The horizon tables are derived from the per-period arrays, so
 * Report_Actors_Cumulative_Utilities only gives complete figures after every period has been
 * recorded.
 */
using System;
using System.Linq;
using System.IO;

namespace EvdeBakim
{
    /// <summary>
    /// Holds the statistics of one replication. In every array the group index is the first
    /// dimension and the zero-based period or horizon is the last, while callers pass one-based
    /// periods and group types are one-based, hence the recurring "- 1" offsets.
    /// </summary>
    class SIMREPORT
    {
        /// <summary>
        /// Model whose patient, institution and resource lists and per-period level and contract
        /// arrays are read by both recording and reporting, at the moment of each call.
        /// </summary>
        private SIMSYSTEM Sim_Model;
        /// <summary>
        /// Replication number given to the constructor; Simulation_Reporter names its file from its
        /// own rep_ID parameter, which hides this field inside that method.
        /// </summary>
        public int rep_ID;
        /// <summary>
        /// Utility totals per patient group (row) and simulated period (column), built by adding
        /// normalized unit utility times chosen capacity for every entering patient.
        /// </summary>
        public double[,] P_ObjValue_Sim_pg_t;
        /// <summary>
        /// Same utility totals for institution groups, summed over the selected care plan
        /// alternatives each institution offered in the period.
        /// </summary>
        public double[,] I_ObjValue_Sim_ig_t;
        /// <summary>
        /// Same utility totals for resource groups, summed over the outgoing transfers of level-1
        /// capacity groupings of that CG_Type.
        /// </summary>
        public double[,] R_ObjValue_Sim_rg_t;
        /// <summary>
        /// Sum of _Total_Cap over the level-1 capacity groupings of each institution group in a
        /// period; the denominator of the institution efficiency rows.
        /// </summary>
        public double[,] Contracted_Hospital_Capacity_ig_t;
        /// <summary>
        /// Sum of _Utilized_Cap over the same groupings; divided by the contracted value to give
        /// the efficiency ratio.
        /// </summary>
        public double[,] Utilized_Hospital_Capacity_ig_t;
        public double[,,] Total_Ins_Res_Contracted_Cap_ig_rg_t;
        public double[,,] Total_Ins_Res_Utilized_Cap_ig_rg_t;
        private int error;
        /// <summary>
        /// Number of patients in each group with exactly one selected CPA_Type 2 alternative in the
        /// period; reported under home care.
        /// </summary>
        public double[,] P_HomeCare_Sim_pg_t;
        /// <summary>
        /// Number of patients in each group with exactly one selected CPA_Type 1 alternative in the
        /// period; reported under hospital.
        /// </summary>
        public double[,] P_Hospital_Sim_pg_t;
        /// <summary>
        /// CPA_Type 2 capacity summed from the CC_List of every institution in the group for the
        /// period.
        /// </summary>
        public double[,] I_HomeCare_Cap_Sim_ig_t;
        /// <summary>
        /// CPA_Type 1 capacity summed the same way for institutions.
        /// </summary>
        public double[,] I_Hospital_Cap_Sim_ig_t;
        /// <summary>
        /// CPA_Type 2 capacity summed from the CC_List of every resource in the group for the
        /// period.
        /// </summary>
        public double[,] R_HomeCare_Cap_Sim_rg_t;
        /// <summary>
        /// CPA_Type 1 capacity summed the same way for resources.
        /// </summary>
        public double[,] R_Hospital_Cap_Sim_rg_t;
        /// <summary>
        /// Sum of Firing over the level-1 capacity groupings of the institution group in the
        /// period.
        /// </summary>
        public double[,] I_Firings_Sim_ig_t;
        /// <summary>
        /// Sum of Hiring over the same groupings.
        /// </summary>
        public double[,] I_Hirings_Sim_ig_t;
        /// <summary>
        /// Number of whole planning horizons that fit into the simulated periods; sets the column
        /// count of all horizon arrays.
        /// </summary>
        public int num_horizon;
        /// <summary>
        /// Total patient-group utility per horizon, i.e. the sum of the per-period values inside
        /// that horizon.
        /// </summary>
        public double[,] P_Horizon_ObjValue_Sim_pg_h;
        /// <summary>
        /// Institution-group utility per horizon.
        /// </summary>
        public double[,] I_Horizon_ObjValue_Sim_ig_h;
        /// <summary>
        /// Resource-group utility per horizon.
        /// </summary>
        public double[,] R_Horizon_ObjValue_Sim_rg_h;
        /// <summary>
        /// Running mean of the horizon totals: entry h holds the average of horizon totals 0
        /// through h for that patient group.
        /// </summary>
        public double[,] P_Cum_Avg_Horizon_ObjValue_Sim_pg_h;
        /// <summary>
        /// Running mean of institution horizon totals.
        /// </summary>
        public double[,] I_Cum_Avg_Horizon_ObjValue_Sim_ig_h;
        /// <summary>
        /// Running mean of resource horizon totals.
        /// </summary>
        public double[,] R_Cum_Avg_Horizon_ObjValue_Sim_rg_h;

        /// <summary>
        /// Allocates every statistics array. New double arrays start at zero, which the additive
        /// updates in the recording and cumulative methods depend on. The sizes follow the group
        /// counts and period counts in DATA at construction time, so DATA must not change those
        /// counts afterwards.
        /// </summary>
        public SIMREPORT(DATA data, int rep, SIMSYSTEM Sim)
        {
            Sim_Model = Sim;
            rep_ID = rep;
            // Sized by num_t_sim so that one-based period p maps to column p - 1.
            P_ObjValue_Sim_pg_t = new double[data.num_pg, data.num_t_sim];
            I_ObjValue_Sim_ig_t = new double[data.num_ig, data.num_t_sim];
            R_ObjValue_Sim_rg_t = new double[data.num_rg, data.num_t_sim];

            // Horizon length is num_t_opt - 2*std_LT_rg and the division is integer. For example,
            // num_t_sim = 30, num_t_opt = 14 and std_LT_rg = 2 give 30 / 10 = 3 horizons. A
            // remainder such as 35 / 10 is dropped, giving 3. The denominator must be positive:
            // zero throws DivideByZeroException, and a negative count makes the array allocations
            // below throw.
            num_horizon = data.num_t_sim/(data.num_t_opt - 2*data.std_LT_rg);
            // Horizon arrays have one column per whole horizon; the cumulative method fills
            // exactly these columns.
            P_Horizon_ObjValue_Sim_pg_h = new double[data.num_pg, num_horizon];
            I_Horizon_ObjValue_Sim_ig_h = new double[data.num_ig, num_horizon];
            R_Horizon_ObjValue_Sim_rg_h = new double[data.num_rg, num_horizon];

            // Left at zero here because the cumulative method adds into each entry before
            // dividing.
            P_Cum_Avg_Horizon_ObjValue_Sim_pg_h = new double[data.num_pg, num_horizon];
            I_Cum_Avg_Horizon_ObjValue_Sim_ig_h = new double[data.num_ig, num_horizon];
            R_Cum_Avg_Horizon_ObjValue_Sim_rg_h = new double[data.num_rg, num_horizon];

            // Per-period capacity arrays, filled by the contract loop of
            // Record_Simulation_Statistics.
            Contracted_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];
            Utilized_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_sim];

            // Care plan distribution arrays; the patient counts are overwritten each call, the
            // capacity, hiring and firing arrays are accumulated.
            P_HomeCare_Sim_pg_t = new double[data.num_pg, data.num_t_sim];
            P_Hospital_Sim_pg_t = new double[data.num_pg, data.num_t_sim];
            I_HomeCare_Cap_Sim_ig_t = new double[data.num_ig, data.num_t_sim];
            I_Hospital_Cap_Sim_ig_t = new double[data.num_ig, data.num_t_sim];
            R_HomeCare_Cap_Sim_rg_t = new double[data.num_rg, data.num_t_sim];
            R_Hospital_Cap_Sim_rg_t = new double[data.num_rg, data.num_t_sim];
            I_Firings_Sim_ig_t = new double[data.num_ig, data.num_t_sim];
            I_Hirings_Sim_ig_t = new double[data.num_ig, data.num_t_sim];

        }

        /// <summary>
        /// Records everything for one-based period `period` into column period - 1, reading the
        /// model's lists as they stand. The utility, contract, capacity, hiring and firing sections
        /// add with +=, so calling twice for the same period doubles those columns, while the home
        /// care and hospital counts are plain assignments. Group loops run from 1 to the group
        /// count because the type fields being matched are one-based.
        /// </summary>
        public void Record_Simulation_Statistics(DATA data, int period)
        {
            // Here, the objective function value for individual agents will be calculated
            //Another statistics here -> Record Actively Patient Capacity vs. Inactively Hospitalized Patient Capacity in IG
            for (int pat_group_iter = 1; pat_group_iter <= data.num_pg; pat_group_iter++)
            {
                //Define Patient Group's Specifications
                int k = pat_group_iter - 1;

                // FindAll returns an empty list when a group has no entering patients, leaving
                // that column at zero.
                foreach (Patient i in Sim_Model.Entering_Patients.FindAll(x => x.PG_Type == pat_group_iter))
                {
                    //Define Institution Group's Specifications
                    int r = i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg.the_ins.IG_Type - 1;

                    //Define Care Plan's Specifications
                    int s = i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg.CG_Type - 1;
                    // Find returns the first alternative whose Selection is true, and it is looked
                    // up again on each of these lines. Every entering patient therefore needs a
                    // selected alternative; otherwise Find yields null and the property chain
                    // throws NullReferenceException.
                    int h = i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg.CPA_Type - 1;
                    // The competition level row is chosen by the grouping's CG_Type (s), not by
                    // the institution group r.
                    int c = Sim_Model.Res_Competition_Levels_rg_t[s, period - 1];

                    // Raw unit utility for this patient's chosen combination, passed in the
                    // argument order patient group, institution group, grouping type, CPA type,
                    // competition level, together with the "Sim" mode string and the one-based
                    // period.
                    double Temp_Util = data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", k, r, s, h, c, data, period);
                    // Brings the raw value onto the scale selected by the "patient" key before
                    // weighting.
                    double Temp_Normalized_Util = data.Normalize_Unit_Utilities(data, Temp_Util, "patient");

                    // Starts as the normalized value. Only CPA_Type 2 plans are rescaled below,
                    // and the result is then multiplied by the chosen alternative's capacity and
                    // added to this group's column.
                    double Temp_Util_Normalized_to_otherCPA = Temp_Normalized_Util;

                    // CPA_Type is tested on the original one-based value, so 2 here corresponds to
                    // h == 1.
                    if (i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.the_from_cg.CPA_Type == 2)
                    {
                        // Rescales by std_cr_c[0] / std_cr_c[1]; for example, a normalized 0.3
                        // with std_cr_c = {4, 2} becomes 0.6.
                        Temp_Util_Normalized_to_otherCPA = Temp_Normalized_Util * (data.std_cr_c[0] / data.std_cr_c[1]);
                    }

                    int error = 0;
                    if (Temp_Util_Normalized_to_otherCPA > 1)
                        error = error + 1;

                    //Contribution to the total patient capacity utility value
                    P_ObjValue_Sim_pg_t[pat_group_iter - 1, period - 1] += Temp_Util_Normalized_to_otherCPA * i.Alt_CP_List.Find(x => x.Selection).the_cr.the_ca.the_ct.Capacity;
                }
            }

            // Institution objective: each institution group's column gathers the utility of its
            // selected offers for this period.
            for (int ins_group_iter = 1; ins_group_iter <= data.num_ig; ins_group_iter++)
            {
                // Institutions are matched to the loop's group by their one-based IG_Type.
                foreach (Institution o in Sim_Model.Ins_List.FindAll(x => x.IG_Type == ins_group_iter))
                {
                    // Only alternatives that are both selected and offered in this period count;
                    // offers from other periods stay in the list but are skipped.
                    foreach (CarePlanAlt j in o.Offered_CP_List.FindAll(x => x.Selection).FindAll(x => x.Offered_Period == period))
                    {
                        //-------------------Objective Fn for Institutions Sructure Begins Here-------------------------//
                        int s, c, h, r, k, prf;
                        // The utility inputs come from the patient's own selected plan, reached
                        // through j.the_pat, while the capacity weight below comes from j itself.
                        var Selected_Patient = j.the_pat;
                        var a = Selected_Patient.PG_Type - 1;
                        // Same first-selected lookup as in the patient section; a patient with no
                        // selected alternative makes From_CG throw.
                        var CarePlan = Selected_Patient.Alt_CP_List.Find(x => x.Selection);
                        var From_CG = CarePlan.the_cr.the_ca.the_ct.the_from_cg;
                        r = From_CG.the_ins.IG_Type - 1;
                        s = From_CG.CG_Type - 1;
                        // k here is the zero-based CPA type, unlike the patient section where k is
                        // the patient group.
                        k = CarePlan.the_cr.the_ca.the_ct.the_from_cg.CPA_Type - 1;
                        // Competition level again comes from the CG_Type row for the current
                        // period.
                        c = Sim_Model.Res_Competition_Levels_rg_t[s, period - 1];
                        prf = Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[r, period - 1];

                        //Utility Level
                        double Temp_Util = data.Calculate_Institutions_Unit_Cap_Flow_Utility("Sim", a, r, s, k, c, data, period);
                        // Normalization uses the "institution" key, so institution values are on
                        // their own scale.
                        double Temp_Normalized_Util = data.Normalize_Unit_Utilities(data, Temp_Util, "institution");

                        double Temp_Util_Normalized_to_otherCPA = Temp_Normalized_Util;

                        // The same CPA_Type 2 rescaling by std_cr_c[0] / std_cr_c[1] keeps both
                        // plan types comparable.
                        if (From_CG.CPA_Type == 2)
                        {
                            Temp_Util_Normalized_to_otherCPA = Temp_Normalized_Util * (data.std_cr_c[0] / data.std_cr_c[1]);
                        }

                        int error = 0;
                        if (Temp_Util_Normalized_to_otherCPA > 1)
                            error = error + 1;

                        //Contribution to the total institution capacity utility value
                        double Selected_CP_Alt_Cap = j.the_cr.the_ca.the_ct.Capacity;
                        // The row is the loop's institution group, which is not necessarily r, the
                        // group of the grouping the patient's plan starts from.
                        I_ObjValue_Sim_ig_t[ins_group_iter - 1, period - 1] += Temp_Util_Normalized_to_otherCPA * Selected_CP_Alt_Cap;
                        //-------------------Objective Fn for Institutions Structure Ends Here-------------------------//
                    }
                }
            }

            // Resource objective: resource group n collects the transfers out of level-1 groupings
            // whose CG_Type equals n.
            for (int res_group_iter = 1; res_group_iter <= data.num_rg; res_group_iter++)
            {
                // Every institution is scanned for each resource group, because groupings are
                // selected by CG_Type rather than by institution group.
                foreach (var o in Sim_Model.Ins_List)
                {
                    // Keeps groupings of this CG_Type at level 1 in the current period; each
                    // filter runs on the previous result.
                    foreach (var q in o.CapGrouping_list.FindAll(x => x.CG_Type == res_group_iter).FindAll(x => x.CG_Level == 1).FindAll(x => x.Period == period))
                    {
                        // Each outgoing transfer contributes once, weighted by its own Capacity.
                        foreach (var j in q.out_transfers_list)
                        {
                            //-------------------Objective Fn for Resources Sructure Begins Here-------------------------//
                            int s, c, h, r, k;
                            // The patient is reached backwards from the transfer through its care
                            // assignment, request and plan alternative.
                            var Selected_Patient = j.the_ca.the_cr.the_cpa.the_pat;
                            var a = Selected_Patient.PG_Type - 1;
                            // Institution group, grouping type and CPA type all come from the
                            // transfer's source grouping.
                            var From_CG = j.the_from_cg;

                            r = From_CG.the_ins.IG_Type - 1;
                            s = From_CG.CG_Type - 1;
                            k = From_CG.CPA_Type - 1;
                            // Competition level of the source grouping's CG_Type for this period.
                            c = Sim_Model.Res_Competition_Levels_rg_t[s, period - 1];

                            // Resource utility uses the same argument order as the institution
                            // call: patient group, institution group, grouping type, CPA type,
                            // level.
                            double Temp_Util = data.Calculate_Resources_Unit_Cap_Flow_Utility("Sim", a, r, s, k, c, data, period);
                            // Normalized on the "resource" scale.
                            double Temp_Normalized_Util = data.Normalize_Unit_Utilities(data, Temp_Util, "resource");

                            double Temp_Util_Normalized_to_otherCPA = Temp_Normalized_Util;

                            // CPA_Type 2 transfers get the same std_cr_c ratio rescaling as in the
                            // other two sections.
                            if (From_CG.CPA_Type == 2)
                            {
                                Temp_Util_Normalized_to_otherCPA = Temp_Normalized_Util * (data.std_cr_c[0] / data.std_cr_c[1]);
                            }

                            int error = 0;
                            if (Temp_Util_Normalized_to_otherCPA > 1)
                                error = error + 1;

                            //Contribution to the total resource utility value
                            double Selected_CP_Alt_Cap = j.Capacity;
                            // Weighted by the transfer's own capacity and added to the resource
                            // group's column.
                            R_ObjValue_Sim_rg_t[res_group_iter - 1, period - 1] += Temp_Util_Normalized_to_otherCPA * Selected_CP_Alt_Cap;
                            //-------------------Objective Fn for Resources Sructure Ends Here-------------------------//
                        }
                    }
                }
            }

            //These statistics are used for recording the contracted and utilized capacity -> A performance measure for Institution's efficiency

            for (int ins_group_iter = 1; ins_group_iter <= data.num_ig; ins_group_iter++)
            {
                // Contract statistics: for each institution group, sums over all its institutions.
                foreach (Institution i in Sim_Model.Ins_List.FindAll(x => x.IG_Type == ins_group_iter))
                {
                    // Only level-1 groupings of the current period are summed, the same set used
                    // for hirings and firings.
                    foreach (CapGrouping cg in i.CapGrouping_list.FindAll(x => x.Period == period && x.CG_Level == 1))
                    {
                        // Accumulated across the institutions of the group; the ratio of these two
                        // columns becomes the efficiency row in the report.
                        Contracted_Hospital_Capacity_ig_t[ins_group_iter-1, period-1] += cg._Total_Cap;
                        Utilized_Hospital_Capacity_ig_t[ins_group_iter-1, period-1] += cg._Utilized_Cap;
                    }
                }
            }

            //(Record Actively Patient Capacity vs. Inactively Hospitalized Patient Capacity in IG)

            for (var pat_group_iter = 1; pat_group_iter <= data.num_pg; pat_group_iter++)
            {
                // Counters are reset per patient group, so each column holds a plain count rather
                // than a running total.
                var home_care_selection = 0;
                var hospitalization_selection = 0;
                // Only patients of this group in Entering_Patients are counted.
                foreach(var i in Sim_Model.Entering_Patients.FindAll(x => x.PG_Type == pat_group_iter))
                {
                    // A patient counts only when exactly one selected alternative has this
                    // CPA_Type; two selected CPA_Type 2 alternatives would count as neither.
                    if (i.Alt_CP_List.FindAll(x => x.Selection && x.CPA_Type == 2).Count() == 1)
                        home_care_selection++;
                    if (i.Alt_CP_List.FindAll(x => x.Selection && x.CPA_Type == 1).Count() == 1)
                        hospitalization_selection++;
                }
                // Assigned, not added, so recording a period again replaces these counts.
                P_HomeCare_Sim_pg_t[pat_group_iter - 1, period - 1] = home_care_selection;
                P_Hospital_Sim_pg_t[pat_group_iter - 1, period - 1] = hospitalization_selection;
            }

            // Institution capacity split by CPA_Type, taken from each institution's CC_List
            // entries for the period.
            for (var ins_group_iter = 1; ins_group_iter <= data.num_ig; ins_group_iter++)
            {
                foreach (var j in Sim_Model.Ins_List.FindAll(x=>x.IG_Type == ins_group_iter))
                {
                    double ig_homecare_capacity = 0;
                    // CPA_Type 2 entries feed the home care capacity.
                    foreach(var k in j.CC_List.FindAll(x => x.Period == period && x.CPA_Type == 2))
                    {
                        ig_homecare_capacity += k.Capacity;
                    }

                    double ig_hospital_capacity = 0;
                    // CPA_Type 1 entries feed the hospital capacity.
                    foreach (var k in j.CC_List.FindAll(x => x.Period == period && x.CPA_Type == 1))
                    {
                        ig_hospital_capacity += k.Capacity;
                    }

                    // Added across every institution of the group.
                    I_HomeCare_Cap_Sim_ig_t[ins_group_iter - 1, period - 1] += ig_homecare_capacity;
                    I_Hospital_Cap_Sim_ig_t[ins_group_iter - 1, period - 1] += ig_hospital_capacity;
                }
            }

            // Same split for resources, grouped by RG_Type.
            for (var res_group_iter = 1; res_group_iter <= data.num_rg; res_group_iter++)
            {
                foreach (var o in Sim_Model.Res_List.FindAll(x => x.RG_Type == res_group_iter))
                {
                    double rg_homecare_capacity = 0;
                    foreach (var k in o.CC_List.FindAll(x => x.Period == period && x.CPA_Type == 2))
                    {
                        rg_homecare_capacity += k.Capacity;
                    }

                    double rg_hospital_capacity = 0;
                    foreach (var k in o.CC_List.FindAll(x => x.Period == period && x.CPA_Type == 1))
                    {
                        rg_hospital_capacity += k.Capacity;
                    }

                    // Added across every resource of the group.
                    R_HomeCare_Cap_Sim_rg_t[res_group_iter - 1, period - 1] += rg_homecare_capacity;
                    R_Hospital_Cap_Sim_rg_t[res_group_iter - 1, period - 1] += rg_hospital_capacity;
                }
            }

            // Hirings and firings are summed from the level-1 groupings of the period, per
            // institution group.
            for (var ins_group_iter = 1; ins_group_iter <= data.num_ig; ins_group_iter++)
            {
                foreach (var i in Sim_Model.Ins_List.FindAll(x => x.IG_Type == ins_group_iter))
                {
                    foreach (var j in i.CapGrouping_list.FindAll(x => x.CG_Level == 1 && x.Period == period))
                    {
                        I_Hirings_Sim_ig_t[ins_group_iter - 1, period - 1] += j.Hiring;
                        I_Firings_Sim_ig_t[ins_group_iter - 1, period - 1] += j.Firing;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the per-period utility tables: a header row of t1..tN, one row per group, then a
        /// total row for each actor type, and finally one overall row adding all three types per
        /// period. Values are joined with ";". A patient row with two periods reads, for example,
        /// "P1_Utility;3.5;4".
        /// </summary>
        public void Report_Actors_Utilities(DATA data, TextWriter text)
        {
            text.WriteLine("ACTORS' UTILITIES");

            // The first cell labels the row-name column; period labels are one-based.
            string res = "Pat_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_pg; i++)
            {
                // Concatenating onto null yields just the appended text, so each row starts with
                // its label.
                res = null;
                res += "P" + (i + 1) + "_Utility";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + P_ObjValue_Sim_pg_t[i, t - 1];
                }

                text.WriteLine(res);
            }

            // Total row: column sum over all patient groups for each period.
            res = null;
            res += "P" + "_Total_Utility";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_pg; i++)
                {
                    sum_all_util_t += P_ObjValue_Sim_pg_t[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            res = "Ins_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "I" + (i + 1) + "_Utility";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + I_ObjValue_Sim_ig_t[i, t - 1];
                }

                text.WriteLine(res);
            }

            // Institution total row, built the same way from I_ObjValue_Sim_ig_t.
            res = null;
            res += "I" + "_Total_Utility";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_ig; i++)
                {
                    sum_all_util_t += I_ObjValue_Sim_ig_t[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            res = "Res_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_rg; i++)
            {
                res = null;
                res += "R" + (i + 1) + "_Utility";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + R_ObjValue_Sim_rg_t[i, t - 1];
                }

                text.WriteLine(res);
            }

            // Resource total row from R_ObjValue_Sim_rg_t.
            res = null;
            res += "R" + "_Total_Utility";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_rg; i++)
                {
                    sum_all_util_t += R_ObjValue_Sim_rg_t[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            // Overall section adds patient, institution and resource utilities of the same period
            // into one value.
            res = "Overall_Actors";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            res = null;
            res += "Total_Utility";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_pg; i++)
                {
                    sum_all_util_t += P_ObjValue_Sim_pg_t[i, t - 1];
                }
                for (int i = 0; i < data.num_ig; i++)
                {
                    sum_all_util_t += I_ObjValue_Sim_ig_t[i, t - 1];
                }
                for (int i = 0; i < data.num_rg; i++)
                {
                    sum_all_util_t += R_ObjValue_Sim_rg_t[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
        }

        /// <summary>
        /// Fills the horizon arrays from the per-period utilities, then writes horizon totals and
        /// their running means. Horizon length is num_t_opt - 2*std_LT_rg, matching the
        /// constructor's num_horizon. The running-mean arrays are only ever added to before
        /// division, so the method relies on them still being zero; a second call adds onto the
        /// first call's values.
        /// </summary>
        public void Report_Actors_Cumulative_Utilities(DATA data, TextWriter text)
        {
            // Calculate the cumulative values for each actors
            // 1. Patients Cumulative
            int h = data.num_t_opt - 2*data.std_LT_rg;

            // The same horizon accumulation is repeated below for institution and resource groups.
            for (int i = 0; i < data.num_pg; i++)
            {
                int count = 0;
                var cum_util = 0.0;
                // Reporting Planning Horizons' Totals
                for (int t = 0; t < data.num_t_sim; t++)
                {
                    // Running sum of the current horizon's periods.
                    cum_util += P_ObjValue_Sim_pg_t[i, t];
                    // True when the one-based period t + 1 is a multiple of the horizon length.
                    // For whole numbers IEEERemainder is zero exactly for multiples, so with
                    // length 10 horizons close at periods 10, 20, 30. Periods after the last whole
                    // horizon are summed but never stored, which keeps count below num_horizon.
                    if (Math.IEEERemainder(t + 1, h) == 0)
                    {
                        // Stores this horizon's total in its zero-based slot.
                        P_Horizon_ObjValue_Sim_pg_h[i, count] = cum_util;
                        if (count - 1 >= 0)
                        {
                            // Turns the previous mean back into a sum by multiplying by the number
                            // of earlier horizons.
                            P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, count] += P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, count - 1] * (count);
                        }

                        // Adds the current total; for the first horizon this alone is the mean.
                        P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, count] += cum_util;
                        if (count - 1 >= 0)
                        {
                            // Divides by the number of horizons so far. Totals 10, 20 and 30 give
                            // means 10, (10*1 + 20) / 2 = 15 and (15*2 + 30) / 3 = 20.
                            P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, count] = P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, count] / (count + 1);
                        }
                        // Resets the running sum so the next horizon starts from zero.
                        cum_util = 0;
                        count++;
                    }
                }
            }

            // Institution horizons follow the same steps using I_ObjValue_Sim_ig_t.
            for (int i = 0; i < data.num_ig; i++)
            {
                int count = 0;
                var cum_util = 0.0;
                // Reporting Planning Horizons' Totals
                for (int t = 0; t < data.num_t_sim; t++)
                {
                    cum_util += I_ObjValue_Sim_ig_t[i, t];
                    if (Math.IEEERemainder(t + 1, h) == 0)
                    {
                        I_Horizon_ObjValue_Sim_ig_h[i, count] = cum_util;
                        if (count - 1 >= 0)
                        {
                            I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, count] += I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, count - 1] * (count);
                        }

                        I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, count] += cum_util;
                        if (count - 1 >= 0)
                        {
                            I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, count] = I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, count] / (count + 1);
                        }
                        cum_util = 0;
                        count++;
                    }
                }
            }

            // Resource horizons follow the same steps using R_ObjValue_Sim_rg_t.
            for (int i = 0; i < data.num_rg; i++)
            {
                int count = 0;
                var cum_util = 0.0;
                // Reporting Planning Horizons' Totals
                for (int t = 0; t < data.num_t_sim; t++)
                {
                    cum_util += R_ObjValue_Sim_rg_t[i, t];
                    if (Math.IEEERemainder(t + 1, h) == 0)
                    {
                        R_Horizon_ObjValue_Sim_rg_h[i, count] = cum_util;
                        if (count - 1 >= 0)
                        {
                            R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, count] += R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, count - 1] * (count);
                        }

                        R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, count] += cum_util;
                        if (count - 1 >= 0)
                        {
                            R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, count] = R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, count] / (count + 1);
                        }
                        cum_util = 0;
                        count++;
                    }
                }
            }

            text.WriteLine("");
            text.WriteLine("ACTORS' HORIZON UTILITIES");

            // Horizon tables have num_horizon columns instead of num_t_sim.
            string res = "Pat_Group";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "h" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_pg; i++)
            {
                res = null;
                res += "P" + (i + 1) + "_Horizon_Utility";
                for (int t = 1; t <= num_horizon; t++)
                {
                    res += ";" + P_Horizon_ObjValue_Sim_pg_h[i, t - 1];
                }

                text.WriteLine(res);
            }

            // Total row adds all patient groups' horizon totals per horizon.
            res = null;
            res += "P" + "_Total_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_pg; i++)
                {
                    sum_all_util_t += P_Horizon_ObjValue_Sim_pg_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            res = "Ins_Group";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "I" + (i + 1) + "_Horizon_Utility";
                for (int t = 1; t <= num_horizon; t++)
                {
                    res += ";" + I_Horizon_ObjValue_Sim_ig_h[i, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "I" + "_Total_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_ig; i++)
                {
                    sum_all_util_t += I_Horizon_ObjValue_Sim_ig_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            res = "Res_Group";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_rg; i++)
            {
                res = null;
                res += "R" + (i + 1) + "_Horizon_Utility";
                for (int t = 1; t <= num_horizon; t++)
                {
                    res += ";" + R_Horizon_ObjValue_Sim_rg_h[i, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "R" + "_Total_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_rg; i++)
                {
                    sum_all_util_t += R_Horizon_ObjValue_Sim_rg_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            // Overall row adds the patient, institution and resource horizon totals.
            res = "Overall_Actors";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            res = null;
            res += "Total_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_pg; i++)
                {
                    sum_all_util_t += P_Horizon_ObjValue_Sim_pg_h[i, t - 1];
                }
                for (int i = 0; i < data.num_ig; i++)
                {
                    sum_all_util_t += I_Horizon_ObjValue_Sim_ig_h[i, t - 1];
                }
                for (int i = 0; i < data.num_rg; i++)
                {
                    sum_all_util_t += R_Horizon_ObjValue_Sim_rg_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            // Second block writes the running means in the same layout.
            text.WriteLine("ACTORS' CUMULATIVE HORIZON UTILITIES");

            res = "Pat_Group";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "h" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_pg; i++)
            {
                res = null;
                res += "P" + (i + 1) + "_Avg_Cum_Horizon_Utility";
                for (int t = 1; t <= num_horizon; t++)
                {
                    res += ";" + P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, t - 1];
                }

                text.WriteLine(res);
            }

            // Total row adds the groups' running means per horizon.
            res = null;
            res += "P" + "_Total_Avg_Cum_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_pg; i++)
                {
                    sum_all_util_t += P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            res = "Ins_Group";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "I" + (i + 1) + "_Avg_Cum_Horizon_Utility";
                for (int t = 1; t <= num_horizon; t++)
                {
                    res += ";" + I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "I" + "_Total_Avg_Cum_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_ig; i++)
                {
                    sum_all_util_t += I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            res = "Res_Group";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_rg; i++)
            {
                res = null;
                res += "R" + (i + 1) + "_Avg_Cum_Horizon_Utility";
                for (int t = 1; t <= num_horizon; t++)
                {
                    res += ";" + R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "R" + "_Total_Avg_Cum_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_rg; i++)
                {
                    sum_all_util_t += R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            res = "Overall_Actors";
            for (int t = 1; t <= num_horizon; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            // Overall row adds running means across all three actor types.
            res = null;
            res += "Total_Avg_Cum_Horizon_Utility";
            for (int t = 1; t <= num_horizon; t++)
            {
                double sum_all_util_t = 0;
                for (int i = 0; i < data.num_pg; i++)
                {
                    sum_all_util_t += P_Cum_Avg_Horizon_ObjValue_Sim_pg_h[i, t - 1];
                }
                for (int i = 0; i < data.num_ig; i++)
                {
                    sum_all_util_t += I_Cum_Avg_Horizon_ObjValue_Sim_ig_h[i, t - 1];
                }
                for (int i = 0; i < data.num_rg; i++)
                {
                    sum_all_util_t += R_Cum_Avg_Horizon_ObjValue_Sim_rg_h[i, t - 1];
                }
                res += ";" + sum_all_util_t;
            }
            text.WriteLine(res);
        }

        /// <summary>
        /// Writes selection counts and ratios per institution group from the model's selection
        /// array, then the home care and hospital counts, institution patient capacities and
        /// resource home care capacities recorded per period.
        /// </summary>
        public void Report_Care_Plan_Selections(DATA data, TextWriter text)
        {
            //Write institution selections for each patient group
            text.WriteLine("");
            text.WriteLine("PATIENT SELECTION QUANTITIES");

            string res;

            // res2 holds only header rows; res holds data rows.
            string res2 = "Patients Institution Selections";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res2 += ";" + "t" + t;
            }
            text.WriteLine(res2);

            //Total patient selections per institution - Sum up across all patient groups
            for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
            {
                res = null;
                res += "I" + (ins_group_iter + 1) + "_selections";

                for (int t = 0; t < data.num_t_sim; t++)
                {
                    double total_ins_pat_selections = 0;
                    // Adds the second dimension of Selecting_Entering_Patients_ig_c_t over its
                    // num_c entries for this institution group and period.
                    for (int pat_group_iter = 0; pat_group_iter < data.num_c; pat_group_iter++)
                    {
                        total_ins_pat_selections += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_group_iter, pat_group_iter, t];
                    }
                    res += ";" + total_ins_pat_selections;

                }

                text.WriteLine(res);
            }

            //Total patient selections across all institutions
            res = null;
            // Total row: adds every institution group's sum for each period.
            res += "I" + "_Total";

            for (int t = 0; t < data.num_t_sim; t++)
            {
                double total_pat_selections = 0;
                for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
                {
                    double total_ins_pat_selections = 0;
                    for (int pat_group_iter = 0; pat_group_iter < data.num_c; pat_group_iter++)
                    {
                        total_ins_pat_selections += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_group_iter, pat_group_iter, t];
                    }

                    total_pat_selections += total_ins_pat_selections;

                }
                res += ";" + total_pat_selections;
            }
            text.WriteLine(res);

            text.WriteLine("");
            text.WriteLine("PATIENT SELECTION RATIOS");

            res2 = "Patients Institution Selections";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res2 += ";" + "t" + t;
            }
            text.WriteLine(res2);

            //Selection ratio per institution conducted by the patients - Sum up across all patient groups
            for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
            {
                res = null;
                res += "I" + (ins_group_iter + 1) + "_selections";

                for (int t = 0; t < data.num_t_sim; t++)
                {
                    var total_pat_selection_rate = 0.0;
                    var total_ins_pat_selections = 0.0;
                    for (int pat_group_iter = 0; pat_group_iter < data.num_c; pat_group_iter++)
                    {
                        total_ins_pat_selections += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_group_iter, pat_group_iter, t];
                    }
                    // Share of all patient agents; for example, 12 selections with tot_p_agents =
                    // 60 give 0.2. The sum is a double, so the division is floating point.
                    total_pat_selection_rate = total_ins_pat_selections/data.tot_p_agents;
                    res += ";" + total_pat_selection_rate;

                }

                text.WriteLine(res);
            }

            //Total selection ratio across all institutions
            res = null;
            res += "I" + "_Total";

            for (int t = 0; t < data.num_t_sim; t++)
            {
                var total_selection_rate = 0.0;
                for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
                {
                    double total_ins_pat_selections = 0;
                    for (int pat_group_iter = 0; pat_group_iter < data.num_c; pat_group_iter++)
                    {
                        total_ins_pat_selections += Sim_Model.Selecting_Entering_Patients_ig_c_t[ins_group_iter, pat_group_iter, t];
                    }

                    // Adds each institution group's share, giving the total share of patients
                    // counted in the selection array.
                    total_selection_rate += total_ins_pat_selections/data.tot_p_agents;

                }
                res += ";" + total_selection_rate;
            }
            text.WriteLine(res);

            text.WriteLine("");
            text.WriteLine("CARE PLAN DISTRIBUTION");
            res2 = "Home Care for Patients";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res2 += ";" + "t" + t;
            }
            text.WriteLine(res2);

            //Number of patients selecting home care
            for (int pat_group_iter = 0; pat_group_iter < data.num_pg; pat_group_iter++)
            {
                res = null;
                res += "P" + (pat_group_iter + 1) + "_homecare_selections";

                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + P_HomeCare_Sim_pg_t[pat_group_iter, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "P_Total_Homecare";

            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double total_selection_rate = 0.0;
                for (int pat_group_iter = 0; pat_group_iter < data.num_pg; pat_group_iter++)
                {
                    // Adds the home care counts across patient groups for the period.
                    total_selection_rate += P_HomeCare_Sim_pg_t[pat_group_iter, t-1];
                }

                res += ";" + total_selection_rate;
            }
            text.WriteLine(res);

            text.WriteLine("");
            res2 = "Hospital for Patients";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res2 += ";" + "t" + t;
            }
            text.WriteLine(res2);

            //Number of patients selecting hospital
            for (int pat_group_iter = 0; pat_group_iter < data.num_pg; pat_group_iter++)
            {
                res = null;
                res += "P" + (pat_group_iter + 1) + "_hospital_selections";

                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + P_Hospital_Sim_pg_t[pat_group_iter, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "P_Total_Hospital";

            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double total_selection_rate = 0.0;
                for (int pat_group_iter = 0; pat_group_iter < data.num_pg; pat_group_iter++)
                {
                    total_selection_rate += P_Hospital_Sim_pg_t[pat_group_iter, t - 1];
                }

                res += ";" + total_selection_rate;
            }
            text.WriteLine(res);

            text.WriteLine("");
            res2 = "Home Care Patient Capacity for Institutions";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res2 += ";" + "t" + t;
            }
            text.WriteLine(res2);

            // Institutional total home care patient capacity
            for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
            {
                res = null;
                res += "I" + (ins_group_iter + 1) + "_homecare_num_pat_cap";

                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // Divides home care capacity by std_cr_c[1] times column 2 of the coefficient
                    // row picked by the efficiency gain level, rounding down. For example,
                    // capacity 25 with std_cr_c[1] = 2 and coefficient 1.25 gives floor(25 / 2.5)
                    // = 10. The level must be a valid row index of Cap_Req_Coeff_Fn_j.
                    double homecare_pat_cap = Math.Floor(I_HomeCare_Cap_Sim_ig_t[ins_group_iter, t - 1] / (data.std_cr_c[1]*data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ins_group_iter, t-1], 2]));
                    res += ";" + homecare_pat_cap;
                }
                text.WriteLine(res);
            }

            res = null;
            res += "I_Total_homecare_num_pat_cap";

            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double total_homecare_pat_cap = 0.0;
                for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
                {
                    // Each group's patient count is floored before summing, so the total can be
                    // smaller than flooring the summed capacity.
                    total_homecare_pat_cap += Math.Floor(I_HomeCare_Cap_Sim_ig_t[ins_group_iter, t - 1] / (data.std_cr_c[1] * data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ins_group_iter, t - 1], 2]));
                }
                res += ";" + total_homecare_pat_cap;
            }
            text.WriteLine(res);

            text.WriteLine("");
            res2 = "Hospital Patient Capacity for Institutions";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res2 += ";" + "t" + t;
            }
            text.WriteLine(res2);

            // Institutional total hospital patient capacity
            for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
            {
                res = null;
                res += "I" + (ins_group_iter + 1) + "_hospital_num_pat_cap";

                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // Hospital capacity uses std_cr_c[0] instead of std_cr_c[1], with the same
                    // coefficient lookup and rounding down.
                    double hospitalization_pat_cap = Math.Floor(I_Hospital_Cap_Sim_ig_t[ins_group_iter, t - 1] /
                                                         (data.std_cr_c[0]*data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ins_group_iter, t-1], 2]));
                    res += ";" + hospitalization_pat_cap;
                }
                text.WriteLine(res);
            }

            res = null;
            res += "I_Total_Hospital_num_pat_cap";

            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double total_hospitalization_pat_cap = 0.0;
                for (int ins_group_iter = 0; ins_group_iter < data.num_ig; ins_group_iter++)
                {
                    total_hospitalization_pat_cap += Math.Floor(I_Hospital_Cap_Sim_ig_t[ins_group_iter, t - 1] /
                                                          (data.std_cr_c[0] * data.Cap_Req_Coeff_Fn_j[Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[ins_group_iter, t - 1], 2]));
                }
                res += ";" + total_hospitalization_pat_cap;
            }
            text.WriteLine(res);


            text.WriteLine("");
            // Section listing resource capacity allocated to CPA_Type 2 per resource group.
            res = "for Resources";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }
            text.WriteLine(res);

            //Write resource capacity allocated for home care patients
            for (int res_group_iter = 0; res_group_iter < data.num_rg; res_group_iter++)
            {
                res = null;
                res += "R" + (res_group_iter + 1) + "_homecare_cap";

                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // Values are the summed CC_List capacities recorded per period.
                    res += ";" + R_HomeCare_Cap_Sim_rg_t[res_group_iter, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "R_Total_homecare_cap";

            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double total_homecare_cap = 0.0;
                for (int res_group_iter = 0; res_group_iter < data.num_rg; res_group_iter++)
                {
                    // Adds home care capacity across resource groups.
                    total_homecare_cap += R_HomeCare_Cap_Sim_rg_t[res_group_iter, t - 1];
                }

                res += ";" + total_homecare_cap;
            }
            text.WriteLine(res);
        }

        /// <summary>
        /// Writes institution contracted capacity and its utilized-to-contracted ratio, then
        /// resource contracted capacity and its contracted-to-available ratio, one column per
        /// period.
        /// </summary>
        public void Report_Resource_Contracts(DATA data, TextWriter text)
        {
            //Write Institutions' contracts
            text.WriteLine("");
            text.WriteLine("INSTITUTION CONTRACTS");

            string res = "Ins_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "I" + (i + 1) + "_Contracted";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + Contracted_Hospital_Capacity_ig_t[i, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "I" + "_Total";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double sum_all_contract_t = 0;
                for (int i = 0; i < data.num_ig; i++)
                {
                    // Adds contracted capacity across institution groups.
                    sum_all_contract_t += Contracted_Hospital_Capacity_ig_t[i, t - 1];
                }
                res += ";" + sum_all_contract_t;
            }
            text.WriteLine(res);
            text.WriteLine("");

            text.WriteLine("INSTITUTION EFFICIENCIES (%)");

            //Write Institution Efficiencies
            res = "Ins_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "I" + (i + 1) + "_Utilized/Contracted";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // Written as a plain ratio. With zero contracted capacity the double division
                    // gives NaN (0/0) or Infinity rather than throwing, and that text is written
                    // to the file.
                    res += ";" + Utilized_Hospital_Capacity_ig_t[i, t - 1] / Contracted_Hospital_Capacity_ig_t[i, t - 1];
                }

                text.WriteLine(res);
            }

            //Write resources' contracts
            text.WriteLine("");
            text.WriteLine("RESOURCE CONTRACTS");

            res = "Res_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_rg; i++)
            {
                res = null;
                res += "R" + (i + 1) + "_Contracted";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // Resource contract figures are read directly from the model, not recorded by
                    // Record_Simulation_Statistics.
                    res += ";" + Sim_Model.Contracted_Resource_Capacity_rg_t[i, t - 1];
                }

                text.WriteLine(res);
            }

            res = null;
            res += "R" + "_Total";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                double sum_all_res_contracted_t = 0;
                for (int i = 0; i < data.num_rg; i++)
                {
                    sum_all_res_contracted_t += Sim_Model.Contracted_Resource_Capacity_rg_t[i, t - 1];
                }
                res += ";" + sum_all_res_contracted_t;
            }
            text.WriteLine(res);

            text.WriteLine("");
            text.WriteLine("RESOURCE EFFICIENCIES (%)");

            res = "Res_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_rg; i++)
            {
                res = null;
                res += "R" + (i + 1) + "_Contracted/Available";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // Contracted over available resource capacity; a zero denominator yields NaN
                    // or Infinity.
                    res += ";" + Sim_Model.Contracted_Resource_Capacity_rg_t[i, t - 1] / Sim_Model.Available_Resource_Capacity_rg_t[i, t - 1];
                }

                text.WriteLine(res);
            }
        }

        /// <summary>
        /// Writes the model's per-period institution efficiency gain levels and resource
        /// competition levels as integer tables.
        /// </summary>
        public void Report_System_Level_Functions(DATA data, TextWriter text)
        {
            text.WriteLine("");
            text.WriteLine("SYSTEM-LEVEL FUNCTION VALUES:");

            text.WriteLine("");
            text.WriteLine("INS EFFICIENCY GAIN LEVELS");

            string res = "Ins_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "IG" + (i + 1) + "_efficiency_gain_level";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // These levels are also the row indices used for Cap_Req_Coeff_Fn_j in the
                    // capacity section.
                    res += ";" + Sim_Model.Ins_Efficiency_Gains_Levels_ig_t[i, t - 1];
                }
                text.WriteLine(res);
            }

            text.WriteLine("");
            text.WriteLine("RESOURCE COMPETITION LEVELS");

            res = "Res_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_rg; i++)
            {
                res = null;
                res += "R" + (i + 1) + "_competition_level";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // The same levels that selected c in the utility calculations.
                    res += ";" + Sim_Model.Res_Competition_Levels_rg_t[i, t - 1];
                }

                text.WriteLine(res);
            }

        }

        /// <summary>
        /// Creates the report file and writes every section in order. The path is relative to the
        /// working directory, and Docs/Outputs must already exist or StreamWriter throws
        /// DirectoryNotFoundException. The name combines problem_ID, the rep_ID argument, the
        /// current date and the hour and minute without zero padding, so 9:05 becomes "9.5". Two
        /// reports with the same problem and replication in the same minute share a name, and
        /// StreamWriter overwrites the earlier file.
        /// </summary>
        public void Simulation_Reporter(DATA data, int rep_ID)
        {
            // Opens a TextWriter that allows you to create a new csv file to record simulation outputs.
            String fileName = @"Docs/Outputs/Sim_Report_P" + data.problem_ID + "_R" + rep_ID +
                                "_" + DateTime.Now.ToString("d.MM.yyyy") + "_" + DateTime.Now.Hour + "." + DateTime.Now.Minute + ".csv";
            // The writer is passed to each Report_ method, so all sections land in one file in
            // call order.
            TextWriter text = new StreamWriter(fileName);

            //Write a scanning string to start scanning in Excel.
            text.WriteLine("SIMULATION MODEL");
            // Blank separator line before the first table.
            text.WriteLine(" ");

            //Write calculated Patient-Agent Utilities
            //Write calculated Institutions-Agent Utilities
            //Write calculated Resources-Agent Utilities
            Report_Actors_Utilities(data, text);

            //Write cumulative sums of Utilities for actors
            Report_Actors_Cumulative_Utilities(data, text);

            //Write contracts and efficiency levels for institutions and resources
            Report_Resource_Contracts(data, text);

            //Write patient selctions of institutions and CP distributions
            Report_Care_Plan_Selections(data, text);

            //Finally, close by throwing outputs about system level functions and performance measures
            Report_System_Level_Functions(data, text);

            // Performance measures follow the system-level tables.
            text.WriteLine("");
            text.WriteLine("PERFORMANCE MEASURES:");

            //Calculate Performance Measures
            // 1. Capacity Contract Ratio
            // 2. Resource Firing/Hiring

            // 1. Capacity Contract Ratio
            text.WriteLine("");
            text.WriteLine("RESOURCE CONTRACT RATIOS");

            string res = "Res_Group";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            for (int i = 0; i < data.num_rg; i++)
            {
                res = null;
                res += "R" + (i + 1) + "_Contracted/Total";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    // Same contracted-to-available ratio as in the resource efficiency table,
                    // labelled here as a contract ratio.
                    res += ";" + Sim_Model.Contracted_Resource_Capacity_rg_t[i, t - 1] / Sim_Model.Available_Resource_Capacity_rg_t[i, t - 1];
                }
                text.WriteLine(res);
            }

            // 2. Resource Firing/Hiring
            text.WriteLine("");
            text.WriteLine("HIRINGS & FIRINGS");

            res = "Institution";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            // One row per institution group with summed hirings per period.
            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "I" + (i + 1) + "_Hirings";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + I_Hirings_Sim_ig_t[i, t - 1];
                }
                text.WriteLine(res);
            }


            text.WriteLine("");

            res = "Institution";
            for (int t = 1; t <= data.num_t_sim; t++)
            {
                res += ";" + "t" + t;
            }

            text.WriteLine(res);

            // Firings table with the same layout, written after its own header row.
            for (int i = 0; i < data.num_ig; i++)
            {
                res = null;
                res += "I" + (i + 1) + "_Firings";
                for (int t = 1; t <= data.num_t_sim; t++)
                {
                    res += ";" + I_Firings_Sim_ig_t[i, t - 1];
                }
                text.WriteLine(res);
            }

            // Closing flushes the buffered text to disk; until this runs the file may be
            // incomplete.
            text.Close();
        }
    }
}
