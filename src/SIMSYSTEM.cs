/*
 * Runs one replication of a period-based simulation in which institutions hold capacity groupings,
 * resources contract capacity to those groupings, and entering patients pick among care plan
 * alternatives. Setup methods build the institutions with their groupings chained across periods,
 * build the resources, attach initial contracts, and set first-period efficiency gain and
 * competition levels. Each period, patients are created with one alternative per institution and
 * type, and selection, feasibility and allocation move capacity from level-1 groupings into the
 * level-2 grouping of the patient's requirement. Shared arrays indexed [group, period - 1] carry
 * selection counts, efficiency gain levels, contracted and available capacity and competition
 * levels between these steps. The current period's levels must be filled before the utility and
 * coefficient lookups read them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeBakim
{
    class SIMSYSTEM
    {
        /// <summary>
        /// Replication number given to the constructor and passed on to the SIMREPORT it creates.
        /// </summary>
        public int rep_ID;

        /// <summary>
        /// Filled group by group, then agent by agent, so list position follows group order; the
        /// one-by-one contract setup walks institutions by this position.
        /// </summary>
        public List<Institution> Ins_List;
        /// <summary>
        /// Filled in resource group order 1..num_rg, so all resources of one group sit next to each
        /// other; the one-by-one contract setup depends on that block layout.
        /// </summary>
        public List<Resource> Res_List;        
        /// <summary>
        /// Replaced with a fresh list at the start of each period by
        /// Create_Entering_Pat_Agents_CPAs_CRs_t.
        /// </summary>
        public List<Patient> Entering_Patients;

        public bool Avoided_Firing;

        /// <summary>
        /// Tolerance copied from data; capacity balances and hiring/firing positions within plus or
        /// minus epsilon are treated as zero throughout.
        /// </summary>
        public double epsilon;

        //Simulation System Error Flag.
        bool error;

        //Calculation Arrays
        public int[,] Res_Competition_Levels_rg_t;
        /// <summary>
        /// Indexed [institution group - 1, period - 1]; the stored level selects the row of
        /// data.Cap_Req_Coeff_Fn_j that gives the capacity requirement coefficient.
        /// </summary>
        public int[,] Ins_Efficiency_Gains_Levels_ig_t;
        /// <summary>
        /// For each resource group and period, the sum of Contracted_Res_Capacity_t over that
        /// group's resources.
        /// </summary>
        public double[,] Contracted_Resource_Capacity_rg_t;
        /// <summary>
        /// For each resource group, the sum of its resources' Available_Res_Capacity in period 1,
        /// copied forward unchanged to each later period.
        /// </summary>
        public double[,] Available_Resource_Capacity_rg_t;

        //Temporary Calculations.
        public double[,,] Selecting_Entering_Patients_ig_c_t;

        //For debugging.
        public double[,] Contracted_Resource_Capacity_c_t;

        //Simulation Model Statistic Report object.
        public SIMREPORT Sim_Report;

        /// <summary>
        /// Sizes every per-period array from the data dimensions; all numeric cells start at zero,
        /// which the selection counters and summations rely on.
        /// </summary>
        public SIMSYSTEM(DATA data, int rep)
        {
            rep_ID = rep;

            epsilon = data.epsilon;

            Ins_List = new List<Institution>();
            Res_List = new List<Resource>();

            // The period dimension is num_t_sim, so every period index used below must lie in
            // 0..num_t_sim - 1.
            Res_Competition_Levels_rg_t = new int[data.num_rg, data.num_t_sim];
            Ins_Efficiency_Gains_Levels_ig_t = new int[data.num_ig, data.num_t_sim];
            Contracted_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_sim];
            Available_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_sim];
            Selecting_Entering_Patients_ig_c_t = new double[data.num_ig, data.num_c, data.num_t_sim];

            Contracted_Resource_Capacity_c_t = new double[data.num_c, data.num_t_sim];

            //Create Simulation Model Statistic Report object.
            Sim_Report = new SIMREPORT(data, rep, this);
        }

        /// <summary>
        /// Leaves every field at its default: lists, arrays and Sim_Report are null and epsilon is
        /// 0; the FOR_OPT creation methods allocate their own lists.
        /// </summary>
        public SIMSYSTEM(DATA data)
        {
        }

        #region General Methods...
        /// <summary>
        /// Rounds to eight decimals with Math.Round's default midpoint-to-even rule, so repeated
        /// sums and differences compare consistently against epsilon.
        /// </summary>
        public double ro(double number)
        {
            return Math.Round(number, 8);   
        }
        #endregion

        #region SIMSYSTEM Methods Customized for Trial Run...
        #region Initializing...
        /// <summary>
        /// Stores each grouping at CapGrouping_array[period - 1, type - 1, d - 1, level - 1], so
        /// the institution's array must already have room for num_t_sim periods, num_c types, the
        /// larger of num_rg and num_pg, and two levels.
        /// </summary>
        public void Create_Institution_Agents_and_CapGroupings(DATA data)
        //Creates Institutions and their CapGroupings.
        {
            for (int i = 1; i <= data.num_ig; i++)
            {
                for (int j = 1; j <= data.num_ig_agents_i[i - 1]; j++)
                {
                    Institution new_ins = new Institution(j, i, data.num_t_sim, this, data);
                    Ins_List.Add(new_ins);

                    // Two levels: level 1 holds contracted resource capacity and level 2 receives
                    // patients' capacity requirements.
                    for (int level = 1; level <= 2; level++)
                    {
                        CapGrouping prev_CapGr;

                        for (int c = 1; c <= data.num_c; c++)
                        {
                            // Level 1 is typed by resource group and level 2 by patient group.
                            for (int d = 1; d <= (level == 1 ? data.num_rg : data.num_pg); d++)
                            {
                                for (int b = 1; b <= data.num_t_sim; b++)
                                {
                                    // The first period has no predecessor, so it is only stored.
                                    if (b == 1)
                                    {
                                        CapGrouping new_CapGr = new CapGrouping(data, new_ins, c, level, d, b);
                                        new_ins.CapGrouping_array[b - 1, c - 1, d - 1, level - 1] = new_CapGr;
                                    }
                                    else
                                    {
                                        // Each later grouping is linked both ways to the same
                                        // type, d and level in the previous period, which was
                                        // stored one iteration earlier.
                                        CapGrouping next_CapGr = new CapGrouping(data, new_ins, c, level, d, b);
                                        prev_CapGr = new_ins.CapGrouping_array[b - 2, c - 1, d - 1, level - 1];
                                        prev_CapGr._Next_Periods_CG = next_CapGr;
                                        next_CapGr._Former_Periods_CG = prev_CapGr;
                                        new_ins.CapGrouping_array[b - 1, c - 1, d - 1, level - 1] = next_CapGr;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Resources are created in resource group order, which yields the contiguous blocks that
        /// the one-by-one contract setup indexes with cum_res_iter.
        /// </summary>
        public void Create_Resource_Agents(DATA data)
        //Creates Resources and their capacities.
        {
            for (int i = 1; i <= data.num_rg; i++)
            {
                for (int j = 1; j <= data.num_rg_agents_r[i - 1]; j++)
                {
                    // Every resource receives the same data.std_cap_rg and data.std_LT_rg values.
                    Resource new_res = new Resource(j, i, data.std_cap_rg, data.std_LT_rg, data.num_t_sim, this);
                    Res_List.Add(new_res);
                }
            }
        }
        /// <summary>
        /// Assigns each resource in turn to a shuffled period-1 level-1 grouping of its own
        /// resource group, moving from institution to institution, and repeats that contract with
        /// the same capacity for every later period as a doubly linked chain.
        /// </summary>
        public void Initialize_Resource_Capacity_Contracts_OnebyOne(DATA data, SIMSYSTEM Sim_Model, string message, Random random_number)
        //Assigns Initial Resource Contracts OnebyOne.
        {
            // Copies both lists into arrays so resources and institutions can be reached by
            // position.
            Resource[] res_array = new Resource[Res_List.Count()];
            Institution[] ins_array = new Institution[Ins_List.Count()];

            int i = 0;
            foreach (Resource res in Res_List)
            {
                res_array[i] = res;
                i++;
            }
            i = 0;
            foreach (Institution ins in Ins_List)
            {
                ins_array[i] = ins;
                i++;
            }

            int w = 0;
            List<CapGrouping> Level1_list = new List<CapGrouping>();
            List<CapGrouping> Level1_shuffled_list = new List<CapGrouping>();
            // cum_res_iter is the index in res_array of the first resource of group s, and
            // res_iter counts how many of that group are already assigned.
            int cum_res_iter = 0;
            int res_iter = 0;
            int s = 0;
            // When the inner loop runs out of institutions before group s is fully assigned, w
            // restarts at 0 and the institutions are visited again, so a grouping can receive more
            // than one resource.
            while (s < data.num_rg)
            {
                w = 0;
                // Stops on the last institution or when every resource of group s has a contract.
                while (w < Ins_List.Count() && res_iter != data.num_rg_agents_r[s])
                {
                    // Both lists are cleared because Shuffle_CapGrouping_List appends to the list
                    // it is given instead of replacing its contents.
                    Level1_list.Clear();
                    Level1_shuffled_list.Clear();

                    // The resource index is read when FindAll runs, so the filter uses the type of
                    // the next unassigned resource of group s.
                    Level1_list = ins_array[w].CapGrouping_list.FindAll(x => x.Period == 1 && x.CG_Type == res_array[cum_res_iter + res_iter].RG_Type && x.CG_Level == 1);
                    Level1_shuffled_list = Shuffle_CapGrouping_List(random_number, Level1_list, Level1_shuffled_list);

                    foreach (CapGrouping curr_cg in Level1_shuffled_list)
                    {
                        // Each grouping takes one resource; once group s is exhausted, the
                        // remaining groupings of this institution are skipped.
                        if (res_iter == data.num_rg_agents_r[s])
                            break;

                        Institution the_ins = ins_array[w];

                        Resource the_res = res_array[cum_res_iter + res_iter];

                        // The whole available capacity of the resource is contracted to one
                        // grouping, and the same amount is repeated in every period.
                        double cap_value = res_array[cum_res_iter + res_iter].Available_Res_Capacity;
                        int period_iter = 1;

                        ContractedCap first_cc = new ContractedCap(the_ins, the_res, curr_cg, period_iter);
                        first_cc.Change_Capacity_and_Make_Arrangements(cap_value, data, Sim_Model, message);

                        ContractedCap curr_cc = first_cc;

                        period_iter = 2;
                        while (period_iter <= data.num_t_sim)
                        {
                            // Finds the level-1 grouping of the same institution, care plan type
                            // and resource group in period period_iter, so the contract follows
                            // one grouping chain over time.
                            CapGrouping new_cg = Ins_List.Find(x => x.Agent_ID == the_ins.Agent_ID).CapGrouping_list.FindAll(x => x.Period == period_iter && x.CPA_Type == curr_cg.CPA_Type && x.CG_Type == the_res.RG_Type).Find(x => x.Period == period_iter && x.CPA_Type == curr_cg.CPA_Type && x.CG_Type == the_res.RG_Type && x.CG_Level == 1);

                            ContractedCap next_cc = new ContractedCap(the_ins, the_res, new_cg, period_iter);
                            next_cc.Change_Capacity_and_Make_Arrangements(cap_value, data, Sim_Model, message);
                            // Links the contracts of consecutive periods in both directions.
                            curr_cc.Next_Periods_CC = next_cc;
                            next_cc.Former_Periods_CC = curr_cc;
                            curr_cc = next_cc;

                            period_iter++;
                        }


                        res_iter++;
                    }
                    w++;
                    // Group s is complete: the offset moves past its block and counting restarts
                    // for the next group; for example, with group sizes 3 and 2, group 2 starts at
                    // index 3.
                    if (res_iter == data.num_rg_agents_r[s])
                    {
                        s++;
                        cum_res_iter = (cum_res_iter + res_iter);
                        res_iter = 0;
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Gives each resource one period-1 level-1 grouping drawn uniformly with replacement from
        /// all institutions, care plan types and resource groups, then repeats that contract in
        /// every later period.
        /// </summary>
        public void Initialize_Resource_Capacity_Contracts_Randomly(DATA data, SIMSYSTEM Sim_Model, string message, Random random_number)
        //Assigns Initial Resource Contracts in random.
        {
            Resource[] res_array = new Resource[Res_List.Count()];
            Institution[] ins_array = new Institution[Ins_List.Count()];

            int i = 0;
            foreach (Resource res in Res_List)
            {
                res_array[i] = res;
                i++;
            }
            i = 0;
            foreach (Institution ins in Ins_List)
            {
                ins_array[i] = ins;
                i++;
            }

            int curr_size = 0;
            // One slot for each institution, care plan type and resource group.
            CapGrouping[] Initial_CapGrouping_array = new CapGrouping[Ins_List.Count() * data.num_rg * data.num_c];

            for (int e = 0; e < Ins_List.Count(); e++)
            {
                for (int f = 0; f < data.num_c; f++)
                {
                    for (int g = 0; g < data.num_rg; g++)
                    {
                        // Takes period 1 (index 0) at level 1 (index 0) only.
                        Initial_CapGrouping_array[curr_size] = ins_array[e].CapGrouping_array[0, f, g, 0];
                        curr_size++;
                    }
                }
            }

            for (int y = 0; y < Res_List.Count(); y++)
            {
                // Next(0, n) returns 0..n - 1, so every slot can be drawn and several resources
                // can land on the same grouping.
                int cg_iter = random_number.Next(0, Initial_CapGrouping_array.Count());
                CapGrouping curr_cg = Initial_CapGrouping_array[cg_iter];
                Institution the_ins = curr_cg.the_ins;

                Resource the_res = res_array[y];
                double cap_value = res_array[y].Available_Res_Capacity;
                int period_iter = 1;
                ContractedCap first_cc = new ContractedCap(the_ins, the_res, curr_cg, period_iter);
                first_cc.Change_Capacity_and_Make_Arrangements(cap_value, data, Sim_Model, message);

                ContractedCap curr_all_cc = first_cc;

                period_iter = 2;

                // Later periods look up the grouping by the resource's own group type, as in the
                // one-by-one version.
                while (period_iter <= data.num_t_sim)
                {
                    CapGrouping new_cg = Ins_List.Find(x => x.Agent_ID == the_ins.Agent_ID).CapGrouping_list.FindAll(x => x.Period == period_iter && x.CPA_Type == curr_cg.CPA_Type && x.CG_Type == the_res.RG_Type).Find(x => x.Period == period_iter && x.CPA_Type == curr_cg.CPA_Type && x.CG_Type == the_res.RG_Type && x.CG_Level == 1);
                    ContractedCap next_cc = new ContractedCap(the_ins, the_res, new_cg, period_iter);
                    next_cc.Change_Capacity_and_Make_Arrangements(cap_value, data, Sim_Model, message);
                    curr_all_cc.Next_Periods_CC = next_cc;
                    next_cc.Former_Periods_CC = curr_all_cc;
                    curr_all_cc = next_cc;

                    period_iter++;
                }
            }
        }
        /// <summary>
        /// Converts the number of period-1 selections per institution group into a share of all
        /// patients and maps it to an efficiency gain level; with no selections recorded yet, the
        /// share is 0.
        /// </summary>
        public void Initialize_Efficiency_Gains_Levels_for_First_Period(DATA data)
        //Assigns and records Initial Patient Proportions e.g. Efficiency Gains and Capacity Requirement Levels.
        {
            int curr_period = 0;
            double total_tar_prop_for_ig = 0;
            double patient_proportion = 0;
            for (int i = 0; i < data.num_ig; i++)
            {
                total_tar_prop_for_ig = 0;
                for (int k = 0; k < data.num_c; k++)
                {
                    total_tar_prop_for_ig += Selecting_Entering_Patients_ig_c_t[i, k, curr_period];
                }
                // For example, 12 selections out of tot_p_agents = 40 gives a proportion of 0.3.
                patient_proportion = total_tar_prop_for_ig / data.tot_p_agents;

                Ins_Efficiency_Gains_Levels_ig_t[i, curr_period] = data.Calculate_Efficiency_Gain_Level(data, patient_proportion, curr_period);
            }
        }
        /// <summary>
        /// Sets each resource group's period-1 totals from its resources, then maps the ratio of
        /// contracted to available capacity to a competition level.
        /// </summary>
        public void Initialize_Competition_Levels_for_First_Period(DATA data)//FIRST PERIOD
        //Assigns and records Initial Assigned Capacity Competition Levels.
        {
            int curr_period = 1;           
            
            for (int r = 0; r < data.num_rg; r++)
            {
                // Resets the cells before summing so that a repeated call does not add twice.
                Contracted_Resource_Capacity_rg_t[r, curr_period - 1] = 0;
                Available_Resource_Capacity_rg_t[r, curr_period - 1] = 0;
                foreach (Resource res in Res_List.FindAll(x => x.RG_Type == r + 1))
                {
                    Contracted_Resource_Capacity_rg_t[r, curr_period - 1] = Contracted_Resource_Capacity_rg_t[r, curr_period - 1] + res.Contracted_Res_Capacity_t[curr_period - 1];
                    Available_Resource_Capacity_rg_t[r, curr_period - 1] = Available_Resource_Capacity_rg_t[r, curr_period - 1] + res.Available_Res_Capacity;
                }
            }

            double temp_ratio = 0;
            for (int r = 0; r < data.num_rg; r++)
            {
                // For example, contracted 30 over available 40 gives 0.75, rounded with ro before
                // the level lookup.
                temp_ratio = Contracted_Resource_Capacity_rg_t[r, curr_period - 1] / Available_Resource_Capacity_rg_t[r, curr_period - 1];
                Res_Competition_Levels_rg_t[r, curr_period - 1] = data.Calculate_Competition_Level(data, ro(temp_ratio), curr_period - 1);
            }
        }
        /// <summary>
        /// Adds period-1 level-1 total capacity per care plan type over all institutions and
        /// resource groups into column 0 of Contracted_Resource_Capacity_c_t.
        /// </summary>
        public void Record_Capacity_Levels_for_First_Period(DATA data)//FIRST PERIOD
        //Assigns and records Initial Assigned Capacity Levels.
        {
            int curr_period = 1;
            foreach (Institution ins in Ins_List)
            {
                for (int c = 0; c < data.num_c; c++)
                {
                    for (int r = 0; r < data.num_rg; r++)
                    {
                        // Uses +=, so a second call doubles the recorded totals.
                        Contracted_Resource_Capacity_c_t[c, curr_period - 1] += ins.CapGrouping_array[curr_period - 1, c, r, 0]._Total_Cap;
                    }
                }
            }
        }
        #endregion

        #region FOR_OPT Methods...
        /// <summary>
        /// Builds a new institution list and, for period 1 only, constructs groupings at both
        /// levels with d ranging over resource groups; this method does not place them in
        /// CapGrouping_array.
        /// </summary>
        public void FOR_OPT_Create_Institution_Agents_and_CapGroupings(DATA data)
        {
            Ins_List = new List<Institution>();
            for (int i = 1; i <= data.num_ig; i++)
            {
                for (int j = 1; j <= data.num_ig_agents_i[i - 1]; j++)
                {

                    Institution new_ins = new Institution(j, i, data.num_t_sim, this, data);
                    Ins_List.Add(new_ins);

                    for (int level = 1; level <= 2; level++)
                    {
                        int t = 1;
                        for (int c = 1; c <= data.num_c; c++)
                        {
                            for (int d = 1; d <= data.num_rg; d++)
                            {
                                CapGrouping CapGrL1 = new CapGrouping(data, new_ins, c, level, d, t);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same as Create_Resource_Agents but first replaces Res_List, so earlier resources are
        /// discarded.
        /// </summary>
        public void FOR_OPT_Create_Resource_Agents(DATA data)
        {
            Res_List = new List<Resource>();
            for (int i = 1; i <= data.num_rg; i++)
            {
                for (int j = 1; j <= data.num_rg_agents_r[i - 1]; j++)
                {
                    Resource new_res = new Resource(j, i, data.std_cap_rg, data.std_LT_rg, data.num_t_sim, this);
                    Res_List.Add(new_res);
                }
            }
        }
        /// <summary>
        /// Same walk as Initialize_Resource_Capacity_Contracts_OnebyOne but creates only the
        /// period-1 contract for each resource, with the capacity rounded by ro.
        /// </summary>
        public void FOR_OPT_Initialize_Resource_Capacity_Contracts_OnebyOne(DATA data, SIMSYSTEM Sim_Model, string message, Random random_number)
        {
            Resource[] res_array = new Resource[Res_List.Count()];
            Institution[] ins_array = new Institution[Ins_List.Count()];

            int i = 0;
            foreach (Resource res in Res_List)
            {
                res_array[i] = res;
                i++;
            }
            i = 0;
            foreach (Institution ins in Ins_List)
            {
                ins_array[i] = ins;
                i++;
            }

            int w = 0;
            List<CapGrouping> Level1_list = new List<CapGrouping>();
            List<CapGrouping> Level1_shuffled_list = new List<CapGrouping>();
            int cum_res_iter = 0;
            int res_iter = 0;
            int s = 0;
            while (s < data.num_rg)
            {
                w = 0;
                while (w < Ins_List.Count() && res_iter != data.num_rg_agents_r[s])
                {
                    Level1_list.Clear();
                    Level1_shuffled_list.Clear();

                    // Filters by period and resource type first, then by level 1; the result is
                    // the same as the single combined filter.
                    Level1_list = ins_array[w].CapGrouping_list.FindAll(x => x.Period == 1 && x.CG_Type == res_array[cum_res_iter + res_iter].RG_Type).FindAll(x => x.CG_Level == 1);
                    Level1_shuffled_list = Shuffle_CapGrouping_List(random_number, Level1_list, Level1_shuffled_list);

                    foreach (CapGrouping curr_cg in Level1_shuffled_list)
                    {
                        if (res_iter == data.num_rg_agents_r[s])
                            break;

                        Institution the_ins = ins_array[w];

                        Resource the_res = res_array[cum_res_iter + res_iter];

                        // Rounded here, unlike the non-FOR_OPT version, which passes the raw
                        // value.
                        double cap_value = ro(res_array[cum_res_iter + res_iter].Available_Res_Capacity);
                        int period_iter = 1;

                        ContractedCap first_cc = new ContractedCap(the_ins, the_res, curr_cg, period_iter);
                        first_cc.Change_Capacity_and_Make_Arrangements(cap_value, data, Sim_Model, message);

                        res_iter++;
                    }
                    w++;
                    if (res_iter == data.num_rg_agents_r[s])
                    {
                        s++;
                        cum_res_iter = (cum_res_iter + res_iter);
                        res_iter = 0;
                        break;
                    }
                }
            }
        }
        #endregion

        #region For each period calculations...
        /// <summary>
        /// Creates a new list of entering patients for the period. For each patient and each
        /// institution it creates one care plan alternative per type, each with a capacity
        /// requirement on the level-2 grouping of the patient's group.
        /// </summary>
        public void Create_Entering_Pat_Agents_CPAs_CRs_t(DATA data, int period)
        //Creates patient agents each period
        {
            // Drops the previous period's patients; their objects stay reachable only through
            // other references.
            Entering_Patients = null;
            Entering_Patients = new List<Patient>();
            for (int i = 1; i <= data.num_pg; i++)
            {
                for (int j = 1; j <= data.num_pg_agents_p[i - 1]; j++)
                {
                    Patient new_pat = new Patient(j, i, period, this);
                    Entering_Patients.Add(new_pat);

                    foreach (Institution ins in Ins_List)
                    {
                        for (int k = 1; k <= data.num_c; ++k)
                        {
                            CarePlanAlt new_cpa = new CarePlanAlt(ins, new_pat, k, period);

                            // The requirement is attached to the level-2 grouping indexed by care
                            // plan type k and the patient's group i, so CapGrouping_array's
                            // level-2 slice must cover num_pg entries.
                            CapGrouping curr_cg = new_cpa.the_ins.CapGrouping_array[period - 1, k - 1, i - 1, 1];

                            // The standard requirement depends only on the care plan type and is
                            // stored unscaled; the efficiency coefficient is applied later when
                            // capacity is checked or allocated.
                            double std_cr_cp = ro(data.std_cr_c[new_cpa.CPA_Type - 1]);

                            CapReq new_cr = new CapReq(curr_cg, new_cpa, period);
                            new_cr.standard_cr = std_cr_cp;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recomputes each institution group's efficiency gain level for the current period from
        /// the selections recorded so far in that period.
        /// </summary>
        public void Calculate_Current_Efficiency_Gains_Levels(DATA data, int curr_period)
        //Determines and records current period Patient Proportions e.g. Efficiency Gains and Capacity Requirement Levels.
        {
            int period_ = curr_period - 1;

            double total_tar_prop_for_ig = 0;
            double patient_proportion = 0;

            for (int i = 0; i < data.num_ig; i++)
            {
                total_tar_prop_for_ig = 0;
                for (int k = 0; k < data.num_c; k++)
                {
                    total_tar_prop_for_ig += Selecting_Entering_Patients_ig_c_t[i, k, period_];
                }
                // The proportion is rounded before lookup so that borderline shares map to the
                // same level each time.
                patient_proportion = ro(total_tar_prop_for_ig / data.tot_p_agents);

                Ins_Efficiency_Gains_Levels_ig_t[i, period_] = data.Calculate_Efficiency_Gain_Level(data, patient_proportion, period_);
            }
        }

        /// <summary>
        /// Returns 0 when patients may choose freely, 1 or 2 when only that care plan type still
        /// has room for a whole patient, and -1 when total room is below the number of remaining
        /// patients.
        /// </summary>
        public int Decide_Imposed_Selection(DATA data, int Num_Remaining_Entering_Patients, int curr_period)
        //Checks if There is sufficient available spare capacity.
        {
            int period_ = curr_period - 1;

            double temp_total_cap = 0;
            double temp_utilized_cap = 0;
            double temp_remaining_cap = 0;

            double temp_total_remaining_cap = 0;

            double req_cap_for_a_pat = 0;
            double cr_val = 0;
            double req_coeff = 0;

            double[] placeable_patients_c = new double[data.num_c];
            for (int temp = 0; temp < data.num_c; temp++)
            {
                placeable_patients_c[temp] = 0;
                foreach (Institution ins in Ins_List)
                {
                    temp_total_remaining_cap = 0;
                    
                    // The coefficient depends on the institution's group efficiency level, so the
                    // same remaining capacity fits a different number of patients in different
                    // institutions.
                    req_coeff = Return_Current_Cap_Req_Coefficient(data, ins, curr_period);

                    cr_val = data.std_cr_c[temp];
                    req_cap_for_a_pat = req_coeff * cr_val;

                    for (int j = 0; j < data.num_rg; j++)
                    {
                        // Remaining capacity is taken from level-1 groupings, summed over all
                        // resource groups of this type.
                        temp_total_cap = ro(ins.CapGrouping_array[period_, temp, j, 0]._Total_Cap);
                        temp_utilized_cap = ro(ins.CapGrouping_array[period_, temp, j, 0]._Utilized_Cap);
                        temp_remaining_cap = ro(temp_total_cap - temp_utilized_cap);
                        temp_total_remaining_cap = ro(temp_total_remaining_cap + temp_remaining_cap);
                    }

                    // Counts whole patients only; for example, 17 units remaining with 2.5 per
                    // patient gives floor(6.8) = 6.
                    placeable_patients_c[temp] = placeable_patients_c[temp] + Math.Floor(ro(temp_total_remaining_cap) / req_cap_for_a_pat);
                }
            }

            int Imposed_CPA_Type = 0;
            // Indexes types 0 and 1 directly, so at least two care plan types are required.
            if (placeable_patients_c[0] > 0 && placeable_patients_c[1] == 0)
            {
                Imposed_CPA_Type = 1;
            }
            if (placeable_patients_c[1] > 0 && placeable_patients_c[0] == 0)
            {
                Imposed_CPA_Type = 2;
            }

            double temp_sum = 0;
            for (int c = 0; c < data.num_c; c++) { temp_sum = ro(temp_sum + placeable_patients_c[c]); }
            // The shortage check runs last and overrides any type imposed above; for example,
            // placeable [3, 0] with 5 remaining first gives 1, then -1.
            if (temp_sum < Num_Remaining_Entering_Patients)
            {
                Imposed_CPA_Type = -1;
            }

            return Imposed_CPA_Type;
        }

        /// <summary>
        /// Looks std_LT_rg periods ahead of the grouping's period and returns how much of its
        /// institution's total capacity for that care plan type is not needed to cover all
        /// patients, after counting what every other institution and type can place with a
        /// coefficient of 1.
        /// </summary>
        public double Decide_Imposed_Firing(DATA data, CapGrouping curr_cg)
        {
            // Zero-based index of the period std_LT_rg periods after the grouping's period; for
            // example, period 3 with std_LT_rg 2 gives index 4.
            int cap_term = curr_cg.Period - 1 + data.std_LT_rg;

            // When that period lies beyond the horizon, no capacity is released and 0 is returned.
            if (cap_term < data.num_t_sim)
            {
                double temp_total_cap = 0;
                double req_coeff = 1;
                double cr_val = 0;
                double req_cap_for_a_pat = 0;
                int[] placeable_patients_c = new int[data.num_c];

                for (int temp = 0; temp < data.num_c; temp++)
                {
                    placeable_patients_c[temp] = 0;
                    foreach (Institution ins in Ins_List)
                    {
                        // Excludes the grouping's own institution and type, so the count shows
                        // what the rest of the system can absorb without it.
                        if (ins == curr_cg.the_ins && temp == curr_cg.CPA_Type - 1)
                        {
                            continue;
                        }
                        temp_total_cap = 0;

                        cr_val = data.std_cr_c[temp];
                        req_cap_for_a_pat = req_coeff * cr_val;

                        for (int j = 0; j < data.num_rg; j++)
                        {
                            // Uses total capacity, not remaining capacity, because this is a
                            // forward capacity position rather than current utilization.
                            double temp_double = ro(ins.CapGrouping_array[cap_term, temp, j, 0]._Total_Cap);
                            temp_total_cap = temp_total_cap + temp_double;
                        }

                        placeable_patients_c[temp] = placeable_patients_c[temp] + (int)Math.Floor(ro(temp_total_cap) / req_cap_for_a_pat);
                    }
                }

                int max_patient_no_bef_min_growths = 0;
                for (int temp = 0; temp < data.num_c; temp++) { max_patient_no_bef_min_growths += placeable_patients_c[temp]; }

                double total_new_cap_for_c_LT = -1;
                // If the others can place every patient, the institution's whole total for this
                // type at cap_term is returned as releasable.
                if (data.tot_p_agents - max_patient_no_bef_min_growths < data.epsilon)
                {
                    double temp_double1 = 0;
                    for (int j = 0; j < data.num_rg; j++)
                    {
                        temp_double1 += ro(curr_cg.the_ins.CapGrouping_array[cap_term, curr_cg.CPA_Type - 1, j, 0]._Total_Cap);
                    }
                    total_new_cap_for_c_LT = temp_double1;
                }
                else
                {
                    // For example, tot_p_agents 100 and 90 placeable elsewhere gives diff 10; with
                    // std_cr 2 the need is 20, so an own total of 25 yields 5.
                    int diff = data.tot_p_agents - max_patient_no_bef_min_growths;
                    cr_val = data.std_cr_c[curr_cg.CPA_Type - 1];
                    req_cap_for_a_pat = req_coeff * cr_val;

                    double total_cap_req_for_c_LT = ro(diff * req_cap_for_a_pat);
                    double temp_double = 0;

                    for (int j = 0; j < data.num_rg; j++)
                    {
                        temp_double += ro(curr_cg.the_ins.CapGrouping_array[cap_term, curr_cg.CPA_Type - 1, j, 0]._Total_Cap);
                    }

                    // Only a non-negative surplus, within epsilon, replaces the initial -1.
                    if (temp_double - total_cap_req_for_c_LT > -1 * data.epsilon)
                    {
                        total_new_cap_for_c_LT = ro(temp_double - total_cap_req_for_c_LT);
                    }
                    // Snaps values within epsilon of zero to exactly 0.
                    if (total_new_cap_for_c_LT > -1 * data.epsilon && total_new_cap_for_c_LT < data.epsilon)
                    {
                        total_new_cap_for_c_LT = 0;
                    }
                }
                // A negative result means the remaining need exceeds this institution's capacity;
                // the error flag records it and -1 is still returned.
                if (total_new_cap_for_c_LT < 0)
                {
                    error = true;
                }
                return total_new_cap_for_c_LT;
            }
            return 0;
        }

        /// <summary>
        /// Returns the patient's alternatives sorted by descending best normalized patient utility
        /// over resource groups, after shuffling so that ties end up in random order.
        /// </summary>
        public CarePlanAlt[] Determine_Ordered_CPAs_List(Patient pat, int curr_period, DATA data, Random random_number)
        {
            CarePlanAlt[] orderd_CPAs_list = new CarePlanAlt[pat.Alt_CP_List.Count()];

            // The shuffle uses the shared Random, so the result depends on how many draws were
            // made earlier in the run.
            List<CarePlanAlt> shuffled_list = Shuffle_Care_Plan_List(random_number, pat.Alt_CP_List);

            foreach (CarePlanAlt cpa in shuffled_list)
            {
                int pgT = cpa.the_pat.PG_Type - 1;
                int igT = cpa.the_ins.IG_Type - 1;
                int cpT = cpa.CPA_Type - 1;

                double patients_Utility_Max = -1;
                double patients_Utility = -1;
                double normalized_unit_utility = -1;

                // Each alternative is scored by its most favourable resource group under the
                // current period's competition levels.
                for (int r = 0; r < data.num_rg; r++)
                {
                    int current_res_competition_level = Res_Competition_Levels_rg_t[r, curr_period - 1];

                    patients_Utility = ro(data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", pgT, igT, r, cpT, current_res_competition_level, data, curr_period));
                    normalized_unit_utility = ro(data.Normalize_Unit_Utilities(data, patients_Utility, "patient"));
                    if (normalized_unit_utility > patients_Utility_Max)
                    {
                        patients_Utility_Max = normalized_unit_utility;
                    }
                }

                // The score is stored on the alternative, and the insertion below reads it from
                // there for the entries already placed.
                cpa.Unconstrained_Utility_Gain = patients_Utility_Max;

                // Insertion sort: the first empty slot or the first entry with a score not greater
                // than this one's receives it, and later entries shift right; the array length
                // equals the number of alternatives, so no entry falls off.
                for (int j = 0; j < pat.Alt_CP_List.Count(); j++)
                {
                    if (orderd_CPAs_list[j] == null)
                    {
                        orderd_CPAs_list[j] = cpa;
                        break;
                    }
                    else
                    {
                        // Uses >=, so an equal score goes before the entry already placed.
                        if (!(cpa.Unconstrained_Utility_Gain >= orderd_CPAs_list[j].Unconstrained_Utility_Gain))
                            continue;
                        else
                        {
                            for (int jj = pat.Alt_CP_List.Count() - 1; jj > j; jj--)
                            {
                                orderd_CPAs_list[jj] = orderd_CPAs_list[jj - 1];
                            }
                            orderd_CPAs_list[j] = cpa;
                            break;
                        }
                    }
                }
            }
            return orderd_CPAs_list;
        }

        /// <summary>
        /// Adds the unscaled standard requirement as hiring on the level-1 grouping of the
        /// alternative's type and best resource group, with no check against remaining capacity.
        /// </summary>
        public void Create_Hiring_for_Very_First_CPA(CarePlanAlt curr_cpa, DATA data, int curr_period, Random random_number)
        //Very First CPA may violate constraints here so it is forced to be put first column.
        {
            int pgT = curr_cpa.the_pat.PG_Type - 1;
            int igT = curr_cpa.the_ins.IG_Type - 1;
            int cpT = curr_cpa.CPA_Type - 1;

            int optimal_resource = -1;
            double unconstrained_utility_gain_max = -1;

            double patients_Utility = -1;
            double normalized_unit_utility = -1;

            // Picks the resource group with the highest normalized patient utility; on equal
            // values the lower index is kept because the test is strict.
            for (int r = 0; r < data.num_rg; r++)
            {
                int current_res_competition_level = Res_Competition_Levels_rg_t[r, curr_period - 1];
                patients_Utility = ro(data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", pgT, igT, r, cpT, current_res_competition_level, data, curr_period));
                normalized_unit_utility = ro(data.Normalize_Unit_Utilities(data, patients_Utility, "patient"));
                if (normalized_unit_utility > unconstrained_utility_gain_max)
                {
                    unconstrained_utility_gain_max = normalized_unit_utility;
                    optimal_resource = r;
                }
            }

            double std_req_cap = curr_cpa.the_cr.standard_cr;
            double req_coefficient = Return_Current_Cap_Req_Coefficient(data, curr_cpa.the_ins, curr_period);

            // Dividing the scaled requirement by the coefficient gives back about the standard
            // requirement, so hiring is recorded in standard units.
            double Req_cap = ro(std_req_cap * req_coefficient);

            //Create Capacity.
            curr_cpa.the_ins.CapGrouping_array[curr_period - 1, cpT, optimal_resource, 0].Hiring = curr_cpa.the_ins.CapGrouping_array[curr_period - 1, cpT, optimal_resource, 0].Hiring + ro(Req_cap / req_coefficient);
        }

        /// <summary>
        /// Returns the alternatives whose institution has enough remaining level-1 capacity for
        /// that type to cover the scaled requirement, or null when none do, so callers must test
        /// for null and not for an empty list.
        /// </summary>
        public List<CarePlanAlt> Determine_Feasible_CPAs_List(Patient pat, int curr_period, DATA data, int Imposed_CPA_Type)
        {
            List<CarePlanAlt> feasible_CPAs_list = new List<CarePlanAlt>();
            List<CarePlanAlt> considered_CPAs_list = new List<CarePlanAlt>();
            // 0 keeps every alternative and 1 keeps type 1; every other value, including -1, keeps
            // type 2.
            if (Imposed_CPA_Type == 0)
            {
                considered_CPAs_list = pat.Alt_CP_List;
            }
            else if (Imposed_CPA_Type == 1)
            {
                considered_CPAs_list = pat.Alt_CP_List.FindAll(x => x.CPA_Type == 1);
            }
            else
            {
                considered_CPAs_list = pat.Alt_CP_List.FindAll(x => x.CPA_Type == 2);

            }

            double req_coefficient = 0;
            double std_req_cap = 0;
            double Req_cap = 0;

            double curr_total_remainig_cap = 0;
            double curr_total_cap = 0;
            double curr_total_utilized_cap = 0;
            double remainig_cap = 0;
            foreach (CarePlanAlt curr_cpa in considered_CPAs_list)
            {
                req_coefficient = Return_Current_Cap_Req_Coefficient(data, curr_cpa.the_ins, curr_period);

                std_req_cap = curr_cpa.the_cr.standard_cr;

                Req_cap = ro(std_req_cap * req_coefficient);

                curr_total_remainig_cap = 0;

                curr_total_cap = 0;
                curr_total_utilized_cap = 0;
                remainig_cap = 0;
                for (int j = 1; j <= data.num_rg; j++)
                {                   
                    curr_total_cap = ro(curr_cpa.the_ins.CapGrouping_array[curr_period - 1, curr_cpa.CPA_Type - 1, j - 1, 0]._Total_Cap);
                    curr_total_utilized_cap = ro(curr_cpa.the_ins.CapGrouping_array[curr_period - 1, curr_cpa.CPA_Type - 1, j - 1, 0]._Utilized_Cap);
                    remainig_cap = curr_total_cap - curr_total_utilized_cap;

                    curr_total_remainig_cap = ro(curr_total_remainig_cap + remainig_cap);
                }
                // For example, standard requirement 4 with coefficient 0.75 needs 3.0, so
                // remaining capacity of 3.0 is enough.
                if (Req_cap <= curr_total_remainig_cap)
                {
                    feasible_CPAs_list.Add(curr_cpa);                
                }
            }

            // An empty result becomes null.
            if (feasible_CPAs_list.Count() == 0) { feasible_CPAs_list = null; }

            return feasible_CPAs_list;
        }
        
        /// <summary>
        /// Returns 1 when the imposed type excludes this alternative, 2 when its institution lacks
        /// remaining capacity for the scaled requirement, and 3 when it can be selected; the
        /// imposition check comes first.
        /// </summary>
        public int Check_Imposition_and_Feasibility_of_CPA(CarePlanAlt curr_cpa, DATA data, int curr_period, Random random_number, int Imposed_CPA_Type)
        {
            if (Imposed_CPA_Type == 1 && curr_cpa.CPA_Type != 1)
                return 1;//Selection For Current CPA is Not feasible Due to Imposition.

            if (Imposed_CPA_Type == 2 && curr_cpa.CPA_Type != 2)
                return 1;//Selection For Current CPA is Not feasible Due to Imposition.

            double req_coefficient = Return_Current_Cap_Req_Coefficient(data, curr_cpa.the_ins, curr_period);
            double std_req_cap = curr_cpa.the_cr.standard_cr;
            double Req_cap = ro(std_req_cap * req_coefficient);
            
            double curr_total_remainig_cap = 0;
            double curr_total_cap = 0;
            double curr_total_utilized_cap = 0;
            double remainig_cap = 0;
            for (int j = 1; j <= data.num_rg; j++)
            {
                curr_total_cap = ro(curr_cpa.the_ins.CapGrouping_array[curr_period - 1, curr_cpa.CPA_Type - 1, j - 1, 0]._Total_Cap);
                curr_total_utilized_cap = ro(curr_cpa.the_ins.CapGrouping_array[curr_period - 1, curr_cpa.CPA_Type - 1, j - 1, 0]._Utilized_Cap);
                remainig_cap = curr_total_cap - curr_total_utilized_cap;

                curr_total_remainig_cap = ro(curr_total_remainig_cap + remainig_cap);
            }
            // Same remaining-capacity test as in Determine_Feasible_CPAs_List, applied to one
            // alternative.
            if (Req_cap > curr_total_remainig_cap)
            {
                return 2;//Selection For Current CPA is Not feasible Due to Capacity.
            }

            //Returns 3 if no error. Means New Selection Succeeded.
            return 3;
        }

        /// <summary>
        /// Marks the alternative as chosen, counts it for its institution group, type and period,
        /// and recomputes the group's efficiency level from the new count.
        /// </summary>
        public void Care_Plan_Selection_and_Update_Efficiency_Levels(CarePlanAlt best_cpa, DATA data, int curr_period)
        {
            //Record Selection.
            best_cpa.Selection = true;
            best_cpa.the_pat.selected_cpa = best_cpa;
            // This counter is the source for every efficiency gain proportion in this class.
            Selecting_Entering_Patients_ig_c_t[best_cpa.the_ins.IG_Type - 1, best_cpa.CPA_Type - 1, curr_period - 1] += 1;

            //Update Adaption Levels.
            int period_ = curr_period - 1;
            int igt_ = best_cpa.the_ins.IG_Type - 1;

            double prev_selected_cpas = 0;
            for (int cn = 0; cn < data.num_c; cn++) { prev_selected_cpas = prev_selected_cpas + Selecting_Entering_Patients_ig_c_t[igt_, cn, period_]; }
            // For example, 9 selections out of tot_p_agents 30 gives 0.3.
            double tar_prop = ro(prev_selected_cpas / data.tot_p_agents);

            int initial_eff_gain_level = Ins_Efficiency_Gains_Levels_ig_t[igt_, period_];

            Ins_Efficiency_Gains_Levels_ig_t[igt_, period_] = data.Calculate_Efficiency_Gain_Level(data, tar_prop, period_);

            int updated_eff_gain_level = Ins_Efficiency_Gains_Levels_ig_t[igt_, period_];
            // Only a rise in level triggers rescaling of the allocations already made this period;
            // an unchanged or lower level leaves them as they are.
            if (updated_eff_gain_level > initial_eff_gain_level)
            {
                Correct_Capacity_Transfers_Allocations_and_Hiring_Firing_Decisions_by_Efficiency_Gain(data, igt_, curr_period, updated_eff_gain_level, initial_eff_gain_level);
            }
        }

        /// <summary>
        /// Fills the chosen alternative's scaled requirement from the institution's level-1
        /// groupings of that type that still have capacity, best patient utility first, and records
        /// the average utility of the capacity received.
        /// </summary>
        public void Capacity_Allocation_for_Real_and_Hiring_Firing(CarePlanAlt best_cpa, DATA data, int curr_period, Random random_number)
        //Shuffled Based on Utility Calculations etc does not violate care plan constraint also (not superficial).
        {
            //Allocate Capacity.
            List<CapGrouping> non_zeer_cap_list = new List<CapGrouping>();
            int period_ = curr_period - 1;
            int cpt_ = best_cpa.CPA_Type - 1;
            // Only groupings with more than epsilon remaining are candidates; a fully used
            // grouping is never ordered or drawn from.
            for (int r = 0; r < data.num_rg; r++)
            {
                CapGrouping curr_cg = best_cpa.the_ins.CapGrouping_array[period_, cpt_, r, 0];
                if (curr_cg._Total_Cap - curr_cg._Utilized_Cap > data.epsilon)
                {
                    non_zeer_cap_list.Add(curr_cg);
                }
            }
            List<CapGrouping> Level1_shuffled_list = new List<CapGrouping>();
            Level1_shuffled_list = Shuffle_CapGrouping_List(random_number, non_zeer_cap_list, Level1_shuffled_list);

            int number_of_CapGroupings = Level1_shuffled_list.Count();

            CapGrouping[] ordered_CapGrouping_array = new CapGrouping[number_of_CapGroupings];

            CapReq new_cr = best_cpa.the_cr;
            CapGrouping new_cg = new_cr.the_cg;

            // Utilities are computed under the current competition level of each grouping's
            // resource group and stored on the grouping for the ordering below.
            foreach (CapGrouping cg in Level1_shuffled_list)
            {
                int new_pgT = best_cpa.the_pat.PG_Type - 1;
                int new_igT = cg.the_ins.IG_Type - 1;
                int new_rgT = cg.CG_Type - 1;
                int new_cpT = cg.CPA_Type - 1;

                int current_res_competition_level = Res_Competition_Levels_rg_t[new_rgT, curr_period - 1];

                double patients_Utility = ro(data.Calculate_Patients_Unit_Cap_Flow_Utility("Sim", new_pgT, new_igT, new_rgT, new_cpT, current_res_competition_level, data, curr_period));
                double normalized_unit_utility = ro(data.Normalize_Unit_Utilities(data, patients_Utility, "patient"));
                cg._Utility_Value_for_Pat = normalized_unit_utility;

                double institutions_Utility = ro(data.Calculate_Institutions_Unit_Cap_Flow_Utility("Sim", new_pgT, new_igT, new_rgT, new_cpT, current_res_competition_level, data, curr_period));
                double normalized_unit_util = ro(data.Normalize_Unit_Utilities(data, institutions_Utility, "institution"));
                cg._Utility_Value_for_Ins = normalized_unit_util;

                // Insertion sort by descending patient utility; on equal patient utility the
                // higher or equal institution utility goes first.
                for (int j = 0; j < number_of_CapGroupings; j++)
                {
                    if (ordered_CapGrouping_array[j] == null)
                    {
                        ordered_CapGrouping_array[j] = cg;
                        break;
                    }
                    else
                    {
                        if (normalized_unit_utility > ordered_CapGrouping_array[j]._Utility_Value_for_Pat)
                        {
                            for (int jj = number_of_CapGroupings - 1; jj > j; jj--)
                            {
                                ordered_CapGrouping_array[jj] = ordered_CapGrouping_array[jj - 1];
                            }
                            ordered_CapGrouping_array[j] = cg;
                            break;
                        }
                        else if(normalized_unit_utility == ordered_CapGrouping_array[j]._Utility_Value_for_Pat)
                        {
                            if (normalized_unit_util >= ordered_CapGrouping_array[j]._Utility_Value_for_Ins)
                            {
                                for (int jj = number_of_CapGroupings - 1; jj > j; jj--)
                                {
                                    ordered_CapGrouping_array[jj] = ordered_CapGrouping_array[jj - 1];
                                }
                                ordered_CapGrouping_array[j] = cg;
                                break;
                            }
                            else
                            {
                                continue;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }

            double std_req_cap = best_cpa.the_cr.standard_cr;
            double req_coefficient = Return_Current_Cap_Req_Coefficient(data, best_cpa.the_ins, curr_period);

            double Req_cap = ro(std_req_cap * req_coefficient);

            double curr_remainig_cap = 0;
            double curr_utilized_cap = 0;
            for (int r = 0; r < number_of_CapGroupings; r++)
            {
                curr_remainig_cap = ro(ordered_CapGrouping_array[r]._Total_Cap - ordered_CapGrouping_array[r]._Utilized_Cap);

                // Once the requirement is met, Req_cap is 0 and later groupings are left
                // untouched.
                if (Req_cap > data.epsilon)
                {
                    // A grouping that can cover the rest takes it in one transfer into the
                    // requirement's level-2 grouping, and the loop stops.
                    if (curr_remainig_cap >= Req_cap)
                    {
                        Transfer new_t = new Transfer(ordered_CapGrouping_array[r], new_cg, null, curr_period);
                        CapAlloc new_ca = new CapAlloc(new_t, new_cg, new_cr, curr_period);
                        new_t.the_ca = new_ca;

                        new_ca.Capacity = Req_cap;
                        new_t.Capacity = Req_cap;
                        ordered_CapGrouping_array[r]._Utilized_Cap = ordered_CapGrouping_array[r]._Utilized_Cap + ro(Req_cap);

                        curr_utilized_cap += ro(ordered_CapGrouping_array[r]._Utility_Value_for_Pat * Req_cap);

                        // When a lower-utility grouping covers part of the need, the same amount
                        // in standard units is added as hiring on the top-ranked grouping.
                        if (r > 0)
                        {
                            if (ordered_CapGrouping_array[r]._Utility_Value_for_Pat < ordered_CapGrouping_array[0]._Utility_Value_for_Pat)
                            {
                                ordered_CapGrouping_array[0].Hiring = ordered_CapGrouping_array[0].Hiring + ro(Req_cap / req_coefficient);
                            }
                        }

                        Req_cap = 0;
                        break;
                    }
                    else
                    {
                        // A grouping that cannot cover the rest gives all its remaining capacity;
                        // for example, need 10 with remaining 6 and then 8 draws 6 and then 4.
                        if (curr_remainig_cap > data.epsilon)
                        {
                            Transfer new_t = new Transfer(ordered_CapGrouping_array[r], new_cg, null, curr_period);
                            CapAlloc new_ca = new CapAlloc(new_t, new_cg, new_cr, curr_period);
                            new_t.the_ca = new_ca;

                            new_ca.Capacity = curr_remainig_cap;
                            new_t.Capacity = curr_remainig_cap;
                            ordered_CapGrouping_array[r]._Utilized_Cap = ordered_CapGrouping_array[r]._Utilized_Cap + ro(curr_remainig_cap);

                            curr_utilized_cap += ro(ordered_CapGrouping_array[r]._Utility_Value_for_Pat * curr_remainig_cap);
 
                            if (r > 0)
                            {
                                if (ordered_CapGrouping_array[r]._Utility_Value_for_Pat < ordered_CapGrouping_array[0]._Utility_Value_for_Pat)
                                {
                                    ordered_CapGrouping_array[0].Hiring = ordered_CapGrouping_array[0].Hiring + ro(curr_remainig_cap / req_coefficient);
                                }
                            }

                            // The unmet remainder carries over to the next grouping in order.
                            Req_cap = Req_cap - curr_remainig_cap;

                            continue;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
            }

            Level1_shuffled_list = null;
            ordered_CapGrouping_array = null;

            //Record Realized Utility Gain.
            std_req_cap = best_cpa.the_cr.standard_cr;
            // Recomputed with the same inputs; for example, 6 units at utility 0.8 and 4 at 0.5
            // over a requirement of 10 give (4.8 + 2.0) / 10 = 0.68, and any uncovered part lowers
            // the result.
            req_coefficient = Return_Current_Cap_Req_Coefficient(data, best_cpa.the_ins, curr_period);

            // Utility-weighted capacity over the scaled requirement, std requirement * coefficient.
            best_cpa.Realized_Utility_Gain = curr_utilized_cap / (std_req_cap * req_coefficient);
        }
        
        /// <summary>
        /// Replaces the grouping's hiring and firing with the gap between total capacity and
        /// utilized capacity plus the current net hiring, optionally offsets it by the previous
        /// period's decision, and keeps each step on the grouping.
        /// </summary>
        public void Even_Out_Buffer_and_Correct_Hiring_Firing(DATA data, CapGrouping curr_cg, int sim_period)
        {//Buffer = Correct_for_Buffer, Deal with Little Differences in Hiring Firing.
            double hiring_firing_position = 0;
            hiring_firing_position = curr_cg.Hiring - curr_cg.Firing;
            curr_cg.initial_h_f = hiring_firing_position;
            double total_cap = curr_cg._Total_Cap;
            double utilised_cap = curr_cg._Utilized_Cap;
            double remaining_cap = 0;
            double surplus_cap = 0;
            double deficit_cap = 0;

            // For example, total 10, utilized 6 and net hiring 1 leave a surplus of 3, so the
            // position becomes -3 (firing 3); utilized 12 with no hiring leaves a deficit of 2, so
            // hiring becomes 2.
            if (total_cap - (utilised_cap + hiring_firing_position + remaining_cap) > data.epsilon)
            {
                surplus_cap = total_cap - (utilised_cap + hiring_firing_position + remaining_cap);
            }
            else if (total_cap - (utilised_cap + hiring_firing_position + remaining_cap) < -1 * data.epsilon)
            {
                deficit_cap = utilised_cap + hiring_firing_position + remaining_cap - total_cap;
            }
            // A gap within epsilon leaves both amounts at zero, so the position becomes 0.
            hiring_firing_position = deficit_cap - surplus_cap;
            curr_cg.after_buffer_h_f = hiring_firing_position;

            //Deviations from the previous period for the long term growths must be corrected 
            //due to the capacity growths and  decisions  in  the  previous  periods.
            if (data.std_LT_rg >= 2)
            {
                // Finds the same type and resource group one period earlier; in the first period
                // nothing matches and null is passed on.
                CapGrouping cgprev = curr_cg.the_ins.CapGrouping_list.Find(x => x.Period == sim_period - 1 && x.CPA_Type == curr_cg.CPA_Type && x.CG_Type == curr_cg.CG_Type && x.CG_Level == 1);
                hiring_firing_position = Correct_For_Previous_Hiring_Firing(data, hiring_firing_position, cgprev);
            }
            curr_cg.corrected_h_f = hiring_firing_position;

            #region Update Hiring Firing...
            curr_cg.Hiring = 0;
            curr_cg.Firing = 0;
            // Only one of Hiring and Firing is non-zero afterwards, and positions within epsilon
            // clear both.
            if (hiring_firing_position > data.epsilon)
            {
                curr_cg.Hiring = hiring_firing_position;
            }
            else if (hiring_firing_position < -1 * data.epsilon)
            {
                curr_cg.Firing = -1 * hiring_firing_position;
            }
            #endregion
        }
        /// <summary>
        /// Offsets the new position by the previous period's net hiring; a zero position, a null
        /// previous grouping, or a previous net within epsilon returns the position unchanged.
        /// </summary>
        public double Correct_For_Previous_Hiring_Firing(DATA data, double h_f_position, CapGrouping prev_cg)
        {
            if (h_f_position > -1 * data.epsilon && h_f_position < data.epsilon)
            {
                return h_f_position;
            }
            else
            {
                if (prev_cg != null)
                {
                    double prev_h_f = ro(prev_cg.Hiring - prev_cg.Firing);
                    if (prev_h_f < -1 * data.epsilon || prev_h_f > data.epsilon)
                    {
                        // Both hiring: the earlier hiring is subtracted; for example, 5 after 3
                        // gives 2, while 2 after 3 gives 0.
                        if (prev_h_f > data.epsilon && h_f_position > data.epsilon)
                        {
                            if (h_f_position > prev_h_f)
                            {
                                h_f_position = h_f_position - prev_h_f;
                                return h_f_position;
                            }
                            else
                            {
                                h_f_position = 0;
                                return h_f_position;
                            }
                        }
                        else if (prev_h_f < -1 * data.epsilon && h_f_position < -1 * data.epsilon)
                        {
                            // Both firing: a smaller firing is absorbed, so -2 after -3 gives 0,
                            // while -5 after -3 gives -2.
                            if (h_f_position > prev_h_f)
                            {
                                h_f_position = 0;
                                return h_f_position;
                            }
                            else
                            {
                                h_f_position = h_f_position - prev_h_f;
                                return h_f_position;
                            }
                        }
                        else if (prev_h_f < -1 * data.epsilon && h_f_position > data.epsilon)
                        {
                            // Hiring after firing: the earlier firing is added back, so 4 after -3
                            // gives 7.
                            h_f_position = h_f_position - prev_h_f;
                            return h_f_position;
                        }
                        else if (prev_h_f > data.epsilon && h_f_position < -1 * data.epsilon)
                        {
                            // Firing after hiring: the earlier hiring is added to the firing, so
                            // -4 after 3 gives -7.
                            h_f_position = h_f_position - prev_h_f;
                            return h_f_position;
                        }
                        else
                        {
                            return h_f_position;
                        }
                    }
                }
                else
                {
                    return h_f_position;
                }
            }
            return h_f_position;
        }

        /// <summary>
        /// Computes next period's contracted capacity per resource group, copies available capacity
        /// forward, and sets next period's competition levels from their ratio; in the last period
        /// nothing is written.
        /// </summary>
        public void Determine_Resource_Contracts_Calculate_Ratios_and_Resource_Competition_Levels_for_Next_Period(DATA data, int curr_period)
        {
            for (int r = 1; r <= data.num_rg; r++)
            {
                // True only when a next period exists within num_t_sim.
                if (curr_period - 1 + 1 < data.num_t_sim)
                {
                    Contracted_Resource_Capacity_rg_t[r - 1, curr_period - 1 + 1] = 0;
                    // Available capacity is copied from the current period, so it stays at the
                    // period-1 totals.
                    Available_Resource_Capacity_rg_t[r - 1, curr_period - 1 + 1] = Available_Resource_Capacity_rg_t[r - 1, curr_period - 1];
                    foreach (Resource res in Res_List.FindAll(x => x.RG_Type == r))
                    {
                        Contracted_Resource_Capacity_rg_t[r - 1, curr_period - 1 + 1] = Contracted_Resource_Capacity_rg_t[r - 1, curr_period - 1 + 1] + res.Contracted_Res_Capacity_t[curr_period - 1 + 1];
                    }
                }
            }

            double temp_ratio = 0;
            int period_ = curr_period - 1;
            for (int r = 0; r < data.num_rg; r++)
            {
                // A zero available capacity sets the error flag before the division below.
                if (Available_Resource_Capacity_rg_t[r, period_] == 0)
                {
                    error = true;
                }
                if (period_ + 1 < data.num_t_sim)
                {
                    // Next period's contracts over this period's available capacity; for example,
                    // 45 over 50 gives 0.9.
                    temp_ratio = ro(Contracted_Resource_Capacity_rg_t[r, period_ + 1] / Available_Resource_Capacity_rg_t[r, period_]);

                    Res_Competition_Levels_rg_t[r, period_ + 1] = data.Calculate_Competition_Level(data, temp_ratio, period_);
                }
            }
        }

        /// <summary>
        /// After a group's efficiency level rises, scales every outgoing transfer of that group's
        /// level-1 groupings in the current period by the ratio of new to old coefficients and
        /// frees the difference from utilized capacity.
        /// </summary>
        public void Correct_Capacity_Transfers_Allocations_and_Hiring_Firing_Decisions_by_Efficiency_Gain(DATA data, int ig_iter, int curr_period, int updated_eff_gain_level, int initial_eff_gain_level)
        {
            #region Modify Current Level Assigned Transfer Capacities...
            double fn_i_j = data.Cap_Req_Coeff_Fn_j[updated_eff_gain_level, 2];
            double fn_l_j = data.Cap_Req_Coeff_Fn_j[initial_eff_gain_level, 2];
            // For example, coefficients 0.9 over 1.0 give 0.9, so a transfer of 10 becomes 9.
            double coeff_ratio = ro(fn_i_j / fn_l_j);

            foreach (Institution ins in Ins_List.FindAll(x => x.IG_Type - 1 == ig_iter))
            {
                int period_ = curr_period - 1;
                int level = 1;
                for (int c = 0; c < data.num_c; c++)
                {
                    for (int r = 0; r < data.num_rg; r++)
                    {
                        CapGrouping curr_cg = ins.CapGrouping_array[period_, c, r, level - 1];
                        // Outgoing transfers and their capacity allocations are scaled together,
                        // so both record the same amount.
                        foreach (Transfer t in curr_cg.out_transfers_list)
                        {
                            double before_transfer = t.Capacity;
                            double after_transfer = ro(coeff_ratio * before_transfer);

                            t.Capacity = after_transfer;
                            t.the_ca.Capacity = after_transfer;

                            // With the example above, utilized capacity drops by 1.
                            curr_cg._Utilized_Cap = curr_cg._Utilized_Cap - (before_transfer - after_transfer);
                        }
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Fisher-Yates shuffle into a new list; the input list is left in its original order.
        /// </summary>
        public List<Patient> Shuffle_Entering_Patients(Random random_number, List<Patient> Initial_List)
        {
            List<Patient> shuffled_List = new List<Patient>();
            Patient[] initial_list = new Patient[Initial_List.Count()];
            int i = 0;
            foreach (Patient pat in Initial_List)
            {
                initial_list[i] = pat;
                i++;
            }
            int list_size = Initial_List.Count();

            // Next(0, j + 1) draws 0..j, so each element can stay in place and every order is
            // equally likely.
            for (int j = list_size - 1; j >= 1; j--)
            {
                int r = random_number.Next(0, j + 1);
                Patient rand = initial_list[j];
                initial_list[j] = initial_list[r];
                initial_list[r] = rand;
            }
            for (int j = 0; j < list_size; j++)
            {
                shuffled_List.Add(initial_list[j]);
            }

            return shuffled_List;
        }

        /// <summary>
        /// Same shuffle, but it appends to the list passed in, so that list must be empty for the
        /// result to hold only the shuffled items.
        /// </summary>
        public List<Resource> Shuffle_Resources(Random random_number, List<Resource> Initial_List, List<Resource> Shuffled_List)
        {
            Resource[] Initial_Resource_array = new Resource[Initial_List.Count()];
            int i = 0;
            foreach (Resource res in Initial_List)
            {
                Initial_Resource_array[i] = res;
                i++;
            }
            int curr_size = Initial_List.Count();

            for (int j = curr_size - 1; j >= 1; j--)
            {
                int r = random_number.Next(0, j + 1);
                Resource new_res = Initial_Resource_array[j];
                Initial_Resource_array[j] = Initial_Resource_array[r];
                Initial_Resource_array[r] = new_res;
            }
            for (int j = 0; j < curr_size; j++)
            {
                Shuffled_List.Add(Initial_Resource_array[j]);
            }

            return Shuffled_List;
        }
        /// <summary>
        /// Same shuffle into a new list; the patient's own list keeps its order.
        /// </summary>
        public List<CarePlanAlt> Shuffle_Care_Plan_List(Random random_number, List<CarePlanAlt> Initial_Care_Plan_List)
        {
            List<CarePlanAlt> Shuffled_Care_Plan_List = new List<CarePlanAlt>();
            CarePlanAlt[] Initial_CPAarray = new CarePlanAlt[Initial_Care_Plan_List.Count()];
            int i = 0;
            foreach (CarePlanAlt c in Initial_Care_Plan_List)
            {
                Initial_CPAarray[i] = c;
                i++;
            }
            int list_size = Initial_Care_Plan_List.Count();

            for (int j = list_size - 1; j >= 1; j--)
            {
                int r = random_number.Next(0, j + 1);
                CarePlanAlt aCPA = Initial_CPAarray[j];
                Initial_CPAarray[j] = Initial_CPAarray[r];
                Initial_CPAarray[r] = aCPA;
            }
            for (int j = 0; j < list_size; j++)
            {
                Shuffled_Care_Plan_List.Add(Initial_CPAarray[j]);
            }

            return Shuffled_Care_Plan_List;
        }
        /// <summary>
        /// Appends to the given list; callers clear it or pass a new list first.
        /// </summary>
        public List<CapGrouping> Shuffle_CapGrouping_List(Random random_number, List<CapGrouping> Initial_CapGrouping_List, List<CapGrouping> Shuffled_CapGrouping_List)
        {
            CapGrouping[] Initial_CapGrouping_array = new CapGrouping[Initial_CapGrouping_List.Count()];
            int i = 0;
            foreach (CapGrouping cg in Initial_CapGrouping_List)
            {
                Initial_CapGrouping_array[i] = cg;
                i++;
            }
            int curr_size = Initial_CapGrouping_List.Count();

            for (int j = curr_size - 1; j >= 1; j--)
            {
                int r = random_number.Next(0, j + 1);
                CapGrouping rand = Initial_CapGrouping_array[j];
                Initial_CapGrouping_array[j] = Initial_CapGrouping_array[r];
                Initial_CapGrouping_array[r] = rand;
            }
            for (int j = 0; j < curr_size; j++)
            {
                Shuffled_CapGrouping_List.Add(Initial_CapGrouping_array[j]);
            }
            return Shuffled_CapGrouping_List;
        }
        /// <summary>
        /// Same appending shuffle, for contracts.
        /// </summary>
        public List<ContractedCap> Shuffle_ContractedCap_List(Random random_number, List<ContractedCap> Initial_List, List<ContractedCap> Shuffled_List)
        {
            ContractedCap[] Initial_array = new ContractedCap[Initial_List.Count()];
            int i = 0;
            foreach (ContractedCap init in Initial_List)
            {
                Initial_array[i] = init;
                i++;
            }
            int curr_size = Initial_List.Count();

            for (int j = curr_size - 1; j >= 1; j--)
            {
                int r = random_number.Next(0, j + 1);
                ContractedCap rand = Initial_array[j];
                Initial_array[j] = Initial_array[r];
                Initial_array[r] = rand;
            }
            for (int j = 0; j < curr_size; j++)
            {
                Shuffled_List.Add(Initial_array[j]);
            }

            return Shuffled_List;
        }

        /// <summary>
        /// Reads column 2 of data.Cap_Req_Coeff_Fn_j at the institution group's efficiency gain
        /// level for the given period; that level must already be set for this period.
        /// </summary>
        public double Return_Current_Cap_Req_Coefficient(DATA data, Institution ins, int curr_period)
        {
            int ig_iter = ins.IG_Type - 1;
            int cal_period = curr_period - 1;
            int curr_eff_gain_level = Ins_Efficiency_Gains_Levels_ig_t[ig_iter, cal_period];
            
            double req_coefficient = data.Cap_Req_Coeff_Fn_j[curr_eff_gain_level, 2];

            return req_coefficient;
        }

        /// <summary>
        /// Reads column 2 of data.Res_Comp_Fn_l at the resource group's competition level for the
        /// given period.
        /// </summary>
        public double Return_Current_Competition_Level(DATA data, Resource res, int curr_period)
        {
            int rg_iter = res.RG_Type - 1;
            int cal_period = curr_period - 1;
            int curr_comp_level = Res_Competition_Levels_rg_t[rg_iter, cal_period];
            int res_period_unit_iter = 2;

            double comp_level = data.Res_Comp_Fn_l[curr_comp_level, res_period_unit_iter];

            return comp_level;
        }
        #endregion

        #region Reporting...
        public void Create_Objective_Reporter_Line(DATA data, int period)
        {
        }
        public void Create_Capacity_Flows_Reporter_Line(DATA data, int period)
        {
        }
        public void Create_Simulation_Analysis_Reporter_Line(DATA data, int period)
        {
        }
        #endregion
        #endregion
    }
}
