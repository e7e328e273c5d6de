/*
 * Builds one mixed-integer model of multi-period capacity contracting among patient, institution
 * and resource groups in CPLEX, solves it, and writes its results as semicolon-separated report
 * tables. Create_Objects_and_Variables builds the groups and the network objects between them on
 * one Cplex_Model. Add_System_Constraints and an objective method then add rows over those
 * objects, Solve_Model runs CPLEX, and Record_Objective_Value_and_Solutions and
 * Calculate_and_Record_Statistics copy values into report arrays; each step reads what the step
 * before it built. the_opt_methodology is shared by all models of a run: it carries the MIP-start
 * arrays and holds the central and framework models that the reporters and
 * Add_Prev_*_Obj_Constraint read.
 */
using System;
using ILOG.Concert;
using ILOG.CPLEX;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace EvdeBakim
{
    /// <summary>
    /// One instance holds one model of the run, identified by its iteration and phase, together
    /// with the solution values and report arrays taken from it. Other instances read its
    /// Cplex_Model, its groups and its Objective_UB after it has been solved.
    /// </summary>
    class OPT_MODEL
    {
        //members
        public OPTIMIZATION the_opt_methodology;

        /// <summary>
        /// Both values are copied from the constructor's k and m. They are used in export and
        /// solution file names, and in Add_Prev_Objective_Constraints to choose which earlier
        /// models supply lower bounds.
        /// </summary>
        public int iteration_ID;
        public int phase_ID;
        /// <summary>
        /// Record_Objective_Value_and_Solutions sets both values after a solve. Objective_UB holds
        /// CPLEX's best bound and is read by later models as the upper end of their
        /// previous-objective rows.
        /// </summary>
        public double Objective_Value;
        public double Objective_UB;
        /// <summary>
        /// Add_Prev_Objective_Constraints sets this flag to true only around one
        /// Add_Prev_*_Obj_Constraint call and then resets it to false. Only the rows built during
        /// that call get the earlier model's Objective_UB as their upper end; all other rows are
        /// open to +infinity.
        /// </summary>
        public bool Objective_UB_Valid;
        /// <summary>
        /// This is the CplexTime difference across the last Solve call only. If a solve restarts
        /// with a doubled time limit, the earlier attempts are not included.
        /// </summary>
        public double Soln_Time;
        /// <summary>
        /// Only set when the status is Optimal or Feasible; for any other outcome it keeps its
        /// earlier value.
        /// </summary>
        public double Gap_Value;

        /// <summary>
        /// Copied from data.num_t_opt in Create_Infrastructure and passed to each R_Group
        /// constructor.
        /// </summary>
        public int Horizon;
        /// <summary>
        /// There is one P_Group for each pair of patient type and entry period, so a single type
        /// appears once per period (num_pg * num_t_opt entries).
        /// </summary>
        public List<P_Group> Overall_Pat_Group_List;
        public List<I_Group> Ins_Group_List;
        public List<R_Group> Res_Group_List;
        /// <summary>
        /// Every group constructor receives this same Cplex object, so all variables and rows of
        /// this model live in it. Other OPT_MODEL instances call GetValue on it to read this
        /// model's solution.
        /// </summary>
        public Cplex Cplex_Model;

        //the solution parameters for output reports
        public double[,] PatGroup_Obj_Values_pg_t;
        /// <summary>
        /// Rows are type minus one and columns are period minus one. The arrays start at zero and
        /// are filled with +=, so a second recording pass on the same instance would add to the
        /// totals instead of replacing them.
        /// </summary>
        public double[,] InsGroup_Obj_Values_ig_t;
        public double[,] ResGroup_Obj_Values_rg_t;
        public double[,] Contracted_Resource_Capacity_rg_t;
        public double[,] Available_Resource_Capacity_rg_t;
        public double[,] Total_Res_Utilized_Cap_rg_t;
        public double[,] Contracted_Hospital_Capacity_ig_t;
        public double[,] Utilized_Hospital_Capacity_ig_t;
        public double[,] Contracted_HomeCare_Capacity_ig_t;
        public double[,] Utilized_HomeCare_Capacity_ig_t;
        public double[,] Allocated_Hospital_Capacity_ig_t;
        public double[,] Allocated_HomeCare_Capacity_ig_t;
        public double[,] Institution_Efficiency_ig_t;
        public double[,] Cap_Req_Coefficients_ig_t;
        public double[,] Res_Res_Utility_Coefficients_rg_t;
        public double[,] Ins_Res_Utility_Coefficients_ig_t;
        public double[,] P_HomeCare_Ratio_Opt_pg_t;
        public double[,] R_HomeCare_Cap_Opt_rg_t;
        public double[,] R_Comp_Level_Opt_rg_t;
        public double[,] I_Efficiency_Level_Opt_ig_t;
        
        // variables for output options
        private string filepath;
        /// <summary>
        /// Scratch state for Optimization_Reporter. The writer is opened and closed within one
        /// call, and the line and array are passed to each section reporter, which overwrites them.
        /// </summary>
        private TextWriter text;
        private string line;
        private double[,] my_array;
        private double[,] my_array2;
                

        //init.
        public OPT_MODEL(int k, int m, OPTIMIZATION Opt_Problem_Type, DATA data)
        {
            // Each array created here is zero-filled and sized [number of types, num_t_opt], which
            // matches the type - 1, period - 1 indexing used when results are recorded.
            iteration_ID = k;
            phase_ID = m;
            // The OPTIMIZATION object is stored by reference, so every model of the run that
            // receives it shares the same vars, prev_vars and prev_values.
            the_opt_methodology = Opt_Problem_Type;
            PatGroup_Obj_Values_pg_t = new double[data.num_pg, data.num_t_opt];
            InsGroup_Obj_Values_ig_t = new double[data.num_ig, data.num_t_opt];
            ResGroup_Obj_Values_rg_t = new double[data.num_rg, data.num_t_opt];
            Contracted_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_opt];
            Available_Resource_Capacity_rg_t = new double[data.num_rg, data.num_t_opt];
            Contracted_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Contracted_HomeCare_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Utilized_HomeCare_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Utilized_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Allocated_Hospital_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Allocated_HomeCare_Capacity_ig_t = new double[data.num_ig, data.num_t_opt];
            Institution_Efficiency_ig_t = new double[data.num_ig, data.num_t_opt];
            P_HomeCare_Ratio_Opt_pg_t = new double[data.num_pg, data.num_t_opt];
            R_HomeCare_Cap_Opt_rg_t = new double[data.num_rg, data.num_t_opt];
            R_Comp_Level_Opt_rg_t = new double[data.num_rg, data.num_t_opt];
            I_Efficiency_Level_Opt_ig_t = new double[data.num_ig, data.num_t_opt];
        }


        //methods
        public void Create_Objects_and_Variables(DATA data)
        {               
            // Creates a fixed-size buffer and resets its fill count. After all Create_ steps have
            // run, vars_iter is read as the number of filled slots at the start of vars.
            the_opt_methodology.vars = new INumVar[100000000];
            the_opt_methodology.vars_iter = 0;
            // The order matters. Create_Infrastructure makes the lists and Cplex_Model that every
            // later step uses. Capacity groupings need the institution and resource lists.
            // Contract groups look up level-1 groupings, care plan links look up level-2
            // groupings, allocation groups use cp.the_capreq, and transfer arcs need both levels
            // to exist already.
            Create_Infrastructure(data);
            Create_Pat_Groups(data);
            Create_Ins_Groups(data);
            Create_Res_Groups(data);
            Create_CG_Groups(data);
            Create_CC_Groups(data);
            Create_Pat_CP_Group_Alternatives(data);
            Create_Pat_CP_CR_Group_Objects(data);
            Create_CA_Group_Objects(data);
            Create_CT_Group_Objects(data);
            

            if (the_opt_methodology != null)
            {
                // prev_vars gets exactly vars_iter slots, because the - 1 + 1 cancels out. For
                // example, vars_iter 250 gives indices 0..249. Trimming the buffer this way lets
                // AddMIPStart and GetValues in Solve_Model work only on the slots that were
                // filled.
                the_opt_methodology.prev_vars = new INumVar[the_opt_methodology.vars_iter - 1 + 1];
                
                for (int i = 0; i < the_opt_methodology.vars_iter; i++)
                {
                    the_opt_methodology.prev_vars[i] = the_opt_methodology.vars[i]; 
                }
            }
        }

        public void Create_Infrastructure(DATA data)
        {
            // Records the model horizon and starts empty group lists. Creating a new Cplex object
            // here means that calling Create_Objects_and_Variables again begins a fresh model.
            Horizon = data.num_t_opt;
            Ins_Group_List = new List<I_Group>();
            Res_Group_List = new List<R_Group>();
            Overall_Pat_Group_List = new List<P_Group>();
            Cplex_Model = new Cplex();
        }

        public void Create_Pat_Groups(DATA data)
        {
            for (int iter = 0; iter < data.num_pg; iter++)
            {
                for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                {
                    // Types and entry periods are passed 1-based. For example, num_pg 2 and
                    // num_t_opt 3 give six groups in the order type 1 t1..t3, then type 2 t1..t3,
                    // each with that type's agent count.
                    P_Group new_pat_group = new P_Group(iter + 1, this, time_iter + 1, data.num_pg_agents_p[iter]);
                    Overall_Pat_Group_List.Add(new_pat_group);
                }
            }
        }

        public void Create_Ins_Groups(DATA data)
        {
            for (int iter = 0; iter < data.num_ig; iter++)
            {
                // Types are numbered 1..num_ig. The constructor receives this model, data and the
                // shared Cplex_Model.
                I_Group new_ins_group = new I_Group(iter + 1, this, data, Cplex_Model);
                Ins_Group_List.Add(new_ins_group);
            }
        }

        public void Create_Res_Groups(DATA data)
        {
            for (int iter = 0; iter < data.num_rg; iter++)
            {
                // The capacity argument is std_cap_rg times the agent count of this resource type,
                // not divided by data.divider. For example, 40 * 5 agents = 200. The lead time
                // std_LT_rg is the same for every resource group.
                R_Group new_res_group = new R_Group(iter + 1, this, data.std_cap_rg * data.num_rg_agents_r[iter], data.std_LT_rg, Horizon, data, Cplex_Model);
                Res_Group_List.Add(new_res_group);
            }
        }

        public void Create_CG_Groups(DATA data)
        {
            #region hospital cg's
            // Later lookups search for level-1 groupings whose CapGrouping_Type equals an RG_Type
            // and level-2 groupings whose type equals a PG_Type. This matches the fourth argument
            // passed below: rg.RG_Type in this block and pg_type in the next.
            int CG_Type = 1;

            foreach (I_Group ig in this.Ins_Group_List)
            {
                foreach (R_Group rg in this.Res_Group_List)
                {
                    for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                    {
                        for (int cpa_iter = 0; cpa_iter < data.num_c; cpa_iter++)
                        {
                            // One grouping is made for each institution, resource type, period and
                            // plan type. For example, 2 * 3 * 4 * 2 = 48. The local reference is
                            // not used again; later steps reach these objects through
                            // ig.CapGrouping_list.
                            CG_Group cg = new CG_Group(data, ig, (cpa_iter + 1), rg.RG_Type, CG_Type, time_iter + 1);
                        }
                    }
                }
            }
            #endregion 

            #region home care cg's
            CG_Type = 2;

            foreach (I_Group ig in this.Ins_Group_List)
            {
                // This loop runs pg_type directly from 1 to num_pg, so no + 1 is needed, unlike
                // the other loops in this method.
                for (int pg_type = 1; pg_type <= data.num_pg; pg_type++)
                {
                    for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                    {
                        for (int cpa_iter = 0; cpa_iter < data.num_c; cpa_iter++)
                        {
                            CG_Group cg = new CG_Group(data, ig, (cpa_iter + 1), pg_type, CG_Type, time_iter + 1);
                        }
                    }
                }
            }
            #endregion             
        }
        
        public void Create_CC_Groups(DATA data)
        {
            // Every CC_Group built here gets the same objective coefficient of 0.
            Double cc_obj_coefficient = 0;

            foreach (I_Group ig in this.Ins_Group_List)
            {
                foreach (R_Group rg in this.Res_Group_List)
                {
                    for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                    {
                        for (int cpa_iter = 0; cpa_iter < data.num_c; cpa_iter++)
                        {
                            // Find returns the level-1 grouping with the same plan type, resource
                            // type and period, or null if there is none. Create_CG_Groups must
                            // therefore have run with the same num_c, num_rg and num_t_opt.
                            CC_Group cg = new CC_Group(ig, rg, (cpa_iter + 1), ig.CapGrouping_list.Find(x => x.CarePlanAlt_Type == (cpa_iter + 1) && x.CapGrouping_Level == 1 && x.CapGrouping_Type == rg.RG_Type && x.Period == time_iter + 1), (time_iter + 1), cc_obj_coefficient, data, Cplex_Model);
                        }
                    }
                }
            } 
        }

        public void Create_Pat_CP_Group_Alternatives(DATA data)
        {
            foreach (P_Group pg in Overall_Pat_Group_List)
            {
                foreach (I_Group ig in Ins_Group_List)
                {
                    for (int i = 0; i < data.num_c; i++)
                    {
                        // One alternative is made for each patient group, institution and plan
                        // type, and each is offered in the group's own entry period. Later steps
                        // reach these through pg.Alt_CP_List and ig.Offered_CP_List, not through
                        // this local.
                        CPA_Group cg = new CPA_Group(ig, pg, i + 1, pg.Entry_Period, data, Cplex_Model);
                    }
                }
            }
        }
        
        public void Create_Pat_CP_CR_Group_Objects(DATA data)
        {
            foreach (P_Group pg in Overall_Pat_Group_List)
            {
                foreach (CPA_Group cp in pg.Alt_CP_List)
                {
                    // Finds the offering institution's level-2 grouping that matches the
                    // alternative's period, plan type and patient type.
                    CG_Group cg = cp.the_insgroup.CapGrouping_list.Find(x => x.Period == cp.Offered_Period && x.CarePlanAlt_Type == cp.CPA_Type && x.CapGrouping_Level == 2 && x.CapGrouping_Type == cp.the_patgroup.PG_Type);
                    // The requirement is read from std_cr_c at CPA_Type - 1, so plan type 1 uses
                    // index 0.
                    CR_Group cr = new CR_Group(cg, cp, data.std_cr_c[cp.CPA_Type - 1], cp.Offered_Period);
                }
            }
        }

        public void Create_CA_Group_Objects(DATA data)
        {
            foreach (P_Group pg in this.Overall_Pat_Group_List)
            {
                foreach (CPA_Group cp in pg.Alt_CP_List)
                {
                    // Here time_iter holds the 1-based offered period, not a loop index. There is
                    // one allocation group per alternative, each joined to that alternative's
                    // capacity requirement and its grouping, with objective coefficient 0.
                    int time_iter = cp.Offered_Period;
                    double obj_coefficient = 0;

                    CA_Group this_allocation_group = new CA_Group(cp.the_capreq.the_capgrouping, cp.the_capreq, obj_coefficient, time_iter, Cplex_Model); 
                }
            }
        }

        public void Create_CT_Group_Objects(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                for (int c_iter = 0; c_iter < data.num_c; c_iter++)
                {
                    for (int time_iter = 0; time_iter < data.num_t_opt; time_iter++)
                    {
                        for (int pg_iter_1 = 0; pg_iter_1 < data.num_rg; pg_iter_1++)
                        {
                            for (int pg_iter_2 = 0; pg_iter_2 < data.num_pg; pg_iter_2++)
                            {
                                // Transfer arcs join every level-1 grouping to every level-2
                                // grouping of the same institution, plan type and period.
                                // Level-1 types range over the resource groups and level-2 types
                                // over the patient groups.
                                CG_Group cg1 = ig.CapGrouping_list.Find(x => x.CarePlanAlt_Type == c_iter + 1 && x.Period == time_iter + 1 && x.CapGrouping_Type == pg_iter_1 + 1 && x.CapGrouping_Level == 1);

                                CG_Group cg2 = ig.CapGrouping_list.Find(x => x.CarePlanAlt_Type == c_iter + 1 && x.Period == time_iter + 1 && x.CapGrouping_Type == pg_iter_2 + 1 && x.CapGrouping_Level == 2); 
                
                                // The five loops create num_ig * num_c * num_t_opt * num_rg *
                                // num_pg arcs, each with cost 0.0. For example, 2 * 2 * 4 * 3 * 5
                                // = 480. The constraint and objective methods later find them
                                // through the groupings' out_transfers_list and in_transfers_list.
                                CT_Group new_CT = new CT_Group(cg1, cg2, 0.0d, time_iter + 1, Cplex_Model);
                            }
                        }

                    }

                }
            }
        }

        public void Add_System_Constraints(DATA data, SIMULATION MySim)
        {
            // Each method adds its own rows over the objects from Create_Objects_and_Variables,
            // which must run first. AddConstraint_Initial_CCs is not in this list.
            AddConstraint_CP_Selections(data);
            AddConstraint_L2_Nodes_Balance(data);
            AddConstraint_L1_Nodes_Balance(data, MySim);
            AddConstraint_CC_Transfer_Balance(data, MySim);
            AddConstraint_Hire_Fire_Balance(data);
            AddConstraint_Resource_Capacity(data);
            AddConstraint_Res_Selection_Ratios(data);
            AddConstraint_Res_Selection_Interval_Binaries(data);
            AddConstraint_Res_Selection_Interval_Bounds(data);
            AddConstraint_Patients_Cap_Flow_Utility_Expression(data);
            AddConstraint_Institutions_Cap_Flow_Utility_Expression(data);
            AddConstraint_Resources_Cap_Flow_Utility_Expression(data);
            AddConstraint_Ins_Selection_Ratios(data);
            AddConstraint_Ins_Selection_Interval_Binaries(data);
            AddConstraint_Ins_Selection_Interval_Bounds(data);
            AddConstraint_CapReq_Fulfillment(data);
        }

        public void AddConstraint_CP_Selections(DATA data)
        {
            // The y_var values of one patient group's alternatives must add up to exactly 1. With
            // 2 institutions and 2 plan types, for example, the row has 4 terms.
            foreach (P_Group pg in this.Overall_Pat_Group_List)
            {
                ILinearNumExpr lin_expr = Cplex_Model.LinearNumExpr();

                foreach (CPA_Group cp in pg.Alt_CP_List)
                {
                    lin_expr.AddTerm(1.0d, cp.y_var);
                }
                Cplex_Model.AddEq(1.0d, lin_expr);
            }
        }

        /// <summary>
        /// At each level-2 grouping, the sum of x_var over its allocation groups must equal the sum
        /// of u_var on the arcs coming into it.
        /// </summary>
        public void AddConstraint_L2_Nodes_Balance(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    ILinearNumExpr lin_expr = Cplex_Model.LinearNumExpr();

                    foreach (CA_Group ca in cg.CA_list)
                    {
                        lin_expr.AddTerm(1.0d, ca.x_var);
                    }
                    foreach (CT_Group ct in cg.in_transfers_list)
                    {
                        lin_expr.AddTerm(-1.0d, ct.u_var);
                    }
                    Cplex_Model.AddEq(0.0d, lin_expr);
                }
            }
        }

        /// <summary>
        /// At each level-1 grouping, the sum of u_var on outgoing arcs must equal v_var of the
        /// contract group that has the same plan type, period and resource type.
        /// </summary>
        public void AddConstraint_L1_Nodes_Balance(DATA data, SIMULATION MySim)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                    foreach (CT_Group ct in gg.out_transfers_list)
                    {
                        lin_expr1.AddTerm(1.0d, ct.u_var);
                    }
                    // Create_CC_Groups builds one CC_Group for each institution, resource type,
                    // period and plan type, which is the key this Find uses. A miss returns null
                    // and fails on the next line.
                    CC_Group ccg = gg.the_insgroup.CC_List.Find(x => x.CPA_Type == gg.CarePlanAlt_Type && x.Period == gg.Period && x.the_resgroup.RG_Type == gg.CapGrouping_Type);
                    lin_expr1.AddTerm(-1.0d, ccg.v_var);
                    Cplex_Model.AddEq(0.0d, lin_expr1);
                }
            }
        }

        /// <summary>
        /// Links v_var to w_var for each contract group. In periods up to data.std_LT_rg, v may be
        /// at most w. After that, v must equal w. For example, with std_LT_rg 2, periods 1 and 2
        /// get v - w &lt;= 0 and period 3 onward gets v - w = 0.
        /// </summary>
        public void AddConstraint_CC_Transfer_Balance(DATA data, SIMULATION MySim)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CC_Group cc in gg.CC_List)
                    {
                        ILinearNumExpr lin_expr = Cplex_Model.LinearNumExpr();
                        
                        lin_expr.AddTerm(1.0d, cc.v_var);
                        lin_expr.AddTerm(-1.0d, cc.w_var);
                        // This test uses the common data.std_LT_rg, while
                        // AddConstraint_Hire_Fire_Balance uses each resource group's Lead_Time.
                        if (cc.Period > data.std_LT_rg)
                        {
                            Cplex_Model.AddEq(lin_expr, 0.0d);
                        }
                        else
                        {
                            Cplex_Model.AddLe(lin_expr, 0.0d);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Carries w_var forward in time. For period t &gt; 1, w_t = w_{t-1} + h_{t-L} - f_{t-L}
        /// when t - L &gt; 0; otherwise w_t = w_{t-1}. For example, with L = 2: w3 = w2 + h1 - f1,
        /// but w2 = w1. Period 1 gets no row here.
        /// </summary>
        public void AddConstraint_Hire_Fire_Balance(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CC_Group ccg in gg.CC_List)
                    {
                        if (gg.Period > 1)
                        {
                            ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                            lin_expr1.AddTerm(1.0d, ccg.w_var);

                            // pat_lt holds the resource group's Lead_Time, and that value sets the
                            // lag for the h and f terms.
                            int pat_lt = ccg.the_resgroup.Lead_Time;

                            if (ccg.Period - pat_lt > 0)
                            {
                                // Finds the grouping with the same type and plan type at period t
                                // - L, then takes its contract group for the same resource group.
                                // h enters with -1 and f with +1.
                                lin_expr1.AddTerm(-1.0d, ig.CapGrouping_list.Find(x => x.CapGrouping_Type == gg.CapGrouping_Type && x.Period == (gg.Period - pat_lt) && x.CarePlanAlt_Type == gg.CarePlanAlt_Type).CC_List.Find(y => y.the_resgroup == ccg.the_resgroup).h_var);
                                lin_expr1.AddTerm(1.0d, ig.CapGrouping_list.Find(x => x.CapGrouping_Type == gg.CapGrouping_Type && x.Period == (gg.Period - pat_lt) && x.CarePlanAlt_Type == gg.CarePlanAlt_Type).CC_List.Find(y => y.the_resgroup == ccg.the_resgroup).f_var);
                            }
                            // The previous period's w for the same resource group always enters,
                            // which makes the row a running balance from one period to the next.
                            lin_expr1.AddTerm(-1.0d, ig.CapGrouping_list.Find(x => x.CapGrouping_Type == gg.CapGrouping_Type && x.Period == (gg.Period - 1) && x.CarePlanAlt_Type == gg.CarePlanAlt_Type).CC_List.Find(y => y.the_resgroup == ccg.the_resgroup).w_var);
                            Cplex_Model.AddEq(0.0d, lin_expr1);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each resource type and period, the total w_var over all its contract groups, across
        /// institutions and plan types, may not exceed the scaled capacity.
        /// </summary>
        public void AddConstraint_Resource_Capacity(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                    foreach (CC_Group ccg in rg.CC_List.FindAll(x => x.Period == t_iter + 1))
                    {
                        lin_expr1.AddTerm(1.0d, ccg.w_var);
                    }
                    double res_capacity = data.std_cap_rg * data.num_rg_agents_r[rg.RG_Type - 1];
                    // Capacities in the model are divided by data.divider, and report values are
                    // multiplied back later. For example, std_cap_rg 40, 5 agents and divider 100
                    // give a limit of 2.0.
                    res_capacity = res_capacity / data.divider; 
                    Cplex_Model.AddLe(lin_expr1, res_capacity); 
                }
            }
        }
        
        /// <summary>
        /// For each institution and period, the agent-weighted share of alternatives chosen with it
        /// must equal the sum of its n_var over efficiency levels. For example, a type with 30 of
        /// 120 agents adds 0.25 * y.
        /// </summary>
        public void AddConstraint_Ins_Selection_Ratios(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr lin_expr = Cplex_Model.LinearNumExpr();
                    foreach (CPA_Group CP in ig.Offered_CP_List.FindAll(x => x.Offered_Period == t_iter + 1))
                    {
                        double pg_proportion = data.num_pg_agents_p[CP.the_patgroup.PG_Type - 1];
                        double tot_pat = data.tot_p_agents;
                        lin_expr.AddTerm(pg_proportion / tot_pat, CP.y_var); 
                    }
                    for (int eff_lev = 0; eff_lev < data.num_eff; eff_lev++)
                    {
                        lin_expr.AddTerm(-1.0d, ig.n_var[t_iter, eff_lev]);

                    }
                    // A range with both ends at 0.0 makes this row an equality.
                    Cplex_Model.AddRange(0.0d, lin_expr, 0.0d);
                }
            }
        }

        /// <summary>
        /// For each institution and period, the m_var values over efficiency levels must add up to
        /// exactly 1.
        /// </summary>
        public void AddConstraint_Ins_Selection_Interval_Binaries(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr lin_expr = Cplex_Model.LinearNumExpr();
                    for (int eff_lev = 0; eff_lev < data.num_eff; eff_lev++)
                    {
                        lin_expr.AddTerm(1.0d, ig.m_var[t_iter, eff_lev]);
                    }
                    Cplex_Model.AddRange(1.0d, lin_expr, 1.0d);
                }
            }
        }

        /// <summary>
        /// For each level, column 0 and column 1 of Cap_Req_Coeff_Fn_j bound n_var by m_var. If m =
        /// 0, the two rows give 0 &lt;= n &lt;= 0. If m = 1, n must lie between the two values. For
        /// example, with an interval of 0.2..0.5, a share of 0.35 can only use the level whose m is
        /// 1.
        /// </summary>
        public void AddConstraint_Ins_Selection_Interval_Bounds(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    for (int eff_lev = 0; eff_lev < data.num_eff; eff_lev++)
                    {
                        ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                        lin_expr1.AddTerm(data.Cap_Req_Coeff_Fn_j[eff_lev, 0], ig.m_var[t_iter, eff_lev]);
                        lin_expr1.AddTerm(-1.0d, ig.n_var[t_iter, eff_lev]);
                        // double.MinValue as the lower end leaves the row with no real lower
                        // limit, so it reads expr <= 0.
                        Cplex_Model.AddRange(double.MinValue, lin_expr1, 0.0d);

                        ILinearNumExpr lin_expr2 = Cplex_Model.LinearNumExpr();
                        lin_expr2.AddTerm(1.0d, ig.n_var[t_iter, eff_lev]);
                        lin_expr2.AddTerm(-1.0d * data.Cap_Req_Coeff_Fn_j[eff_lev, 1], ig.m_var[t_iter, eff_lev]);
                        Cplex_Model.AddRange(double.MinValue, lin_expr2, 0.0d);
                    }
                }
            }
        }

        /// <summary>
        /// Big-M link between allocation and plan choice. When m for a level is 1, the two rows
        /// force x = req_coeff * std_cr * agents / divider * y. When m is 0, both rows are slack
        /// by at least M.
        /// </summary>
        public void AddConstraint_CapReq_Fulfillment(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CA_Group ca in gg.CA_list)
                    {
                        for (int eff_lev = 0; eff_lev < data.num_eff; eff_lev++)
                        {
                            // The worked coefficient: req_coeff 1.2, std_cr 10, 50 agents,
                            // divider 100 gives 1.2 * 10 * 50 / 100 = 6 per unit of y.
                            double req_coeff = data.Cap_Req_Coeff_Fn_j[eff_lev, 2]; 
                            // std_cr_c is indexed by the grouping's plan type, and the agent count
                            // is found by following the allocation back through its requirement
                            // and alternative to the patient group.
                            double std_cr = data.std_cr_c[gg.CarePlanAlt_Type - 1];
                            double num_pg_agents = data.num_pg_agents_p[ca.the_capreq.the_careplanalt.the_patgroup.PG_Type - 1];
                            
                            double max_req_coeff = 0;
                            // This maximum does not depend on eff_lev or on the allocation, so it
                            // gives the same result on every pass.
                            for (int j = 0; j < data.num_eff; j++) 
                            { 
                                if (data.Cap_Req_Coeff_Fn_j[j,2] > max_req_coeff) 
                                { 
                                    max_req_coeff = data.Cap_Req_Coeff_Fn_j[j, 2]; 
                                } 
                            }
                            // M is the largest column-2 coefficient times the same factors. For
                            // example, coefficients 0.8, 1.0 and 1.2 with std_cr 10, 50 agents and
                            // divider 100 give 1.2 * 10 * 50 / 100 = 6. It bounds a*y - x for
                            // every level, so the slack used when m = 0 is large enough.
                            double max_m_var_coeff = max_req_coeff * std_cr * num_pg_agents; 
                            max_m_var_coeff = max_m_var_coeff / data.divider; 
                           
                            ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                            // Row 1 is a*y - x + M*m <= M. With m = 1 it becomes a*y <= x; with m
                            // = 0 it becomes a*y - x <= M.
                            lin_expr1.AddTerm((req_coeff * std_cr * num_pg_agents / data.divider), ca.the_capreq.the_careplanalt.y_var);
                            lin_expr1.AddTerm(-1.0d, ca.x_var);
                            // m_var is indexed by the allocation's period minus one and the
                            // current level, so each level of that period gets its own pair of
                            // rows.
                            lin_expr1.AddTerm(max_m_var_coeff, ig.m_var[ca.Period - 1, eff_lev]);
                            Cplex_Model.AddLe(lin_expr1, max_m_var_coeff);

                            ILinearNumExpr lin_expr2 = Cplex_Model.LinearNumExpr();
                            lin_expr2.AddTerm((req_coeff * std_cr * num_pg_agents / data.divider), ca.the_capreq.the_careplanalt.y_var);
                            lin_expr2.AddTerm(-1.0d, ca.x_var);
                            lin_expr2.AddTerm(-1.0d * max_m_var_coeff, ig.m_var[ca.Period - 1, eff_lev]);
                            // Row 2 is a*y - x - M*m >= -M. With m = 1 it gives a*y >= x, which
                            // together with row 1 fixes x = a*y. With m = 0 it gives a*y - x >=
                            // -M.
                            Cplex_Model.AddGe(lin_expr2, -1.0d * max_m_var_coeff);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For each resource type and period, contracted w as a share of the scaled capacity must
        /// equal the sum of s_var over competition levels. For example, a scaled capacity of 2 and
        /// a total w of 1.5 give 0.75.
        /// </summary>
        public void AddConstraint_Res_Selection_Ratios(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr lin_expr = Cplex_Model.LinearNumExpr();
                    foreach (CC_Group cg in rg.CC_List.FindAll(x => x.Period == t_iter + 1))
                    {
                        lin_expr.AddTerm(1.0d / (data.std_cap_rg * data.num_rg_agents_r[rg.RG_Type - 1] / data.divider), cg.w_var); 
                    }
                    for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                    {
                        lin_expr.AddTerm(-1.0d, rg.s_var[t_iter, comp_lev]);
                    }
                    Cplex_Model.AddRange(0.0d, lin_expr, 0.0d);
                }
            }
        }

        /// <summary>
        /// For each resource type and period, the z_var values over competition levels must add up
        /// to exactly 1.
        /// </summary>
        public void AddConstraint_Res_Selection_Interval_Binaries(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    ILinearNumExpr lin_expr = Cplex_Model.LinearNumExpr();
                    for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                    {
                        lin_expr.AddTerm(1.0d, rg.z_var[t_iter, comp_lev]);
                    }
                    Cplex_Model.AddRange(1.0d, lin_expr, 1.0d);
                }
            }
        }

        /// <summary>
        /// Columns 0 and 1 of Res_Comp_Fn_l bound s_var by z_var, the same way as the institution
        /// interval rows: s is 0 when z is 0 and lies within the level's interval when z is 1.
        /// </summary>
        public void AddConstraint_Res_Selection_Interval_Bounds(DATA data)
        {
            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                    {
                        ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                        lin_expr1.AddTerm(data.Res_Comp_Fn_l[comp_lev, 0], rg.z_var[t_iter, comp_lev]);
                        lin_expr1.AddTerm(-1.0d, rg.s_var[t_iter, comp_lev]);
                        Cplex_Model.AddRange(double.MinValue, lin_expr1, 0.0d);

                        ILinearNumExpr lin_expr2 = Cplex_Model.LinearNumExpr();
                        lin_expr2.AddTerm(1.0d, rg.s_var[t_iter, comp_lev]);
                        lin_expr2.AddTerm(-1.0d * data.Res_Comp_Fn_l[comp_lev, 1], rg.z_var[t_iter, comp_lev]);
                        Cplex_Model.AddRange(double.MinValue, lin_expr2, 0.0d);
                    }
                }
            }
        }

        /// <summary>
        /// For each transfer arc and each pair of competition and efficiency levels, the row reads
        /// d &lt;= c*u + M*(2 - z - m). When the chosen z and m are both 1, d &lt;= c*u. If either
        /// is 0, the bound loosens by at least M. For example, with c 0.5, u 4 and M 10: d &lt;= 2
        /// when both are 1, and d &lt;= 12 when one is 0.
        /// </summary>
        public void AddConstraint_Patients_Cap_Flow_Utility_Expression(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        // The indices passed to the utility call are 0-based: to-group type,
                        // institution type, from-group type and plan type. t_iter is passed as the
                        // 1-based arc period.
                        int cg_type = ct.the_to_group.CapGrouping_Type - 1;
                        int ins_type = ct.the_from_group.the_insgroup.IG_Type - 1;
                        int pg_type = ct.the_from_group.CapGrouping_Type - 1;
                        int cpa_type = ct.the_from_group.CarePlanAlt_Type - 1;
                        int t_iter = ct.Period;

                        // The first pass finds M, the largest normalized unit utility divided by a
                        // column-2 coefficient over all competition and efficiency levels. M
                        // therefore covers every coefficient used in the second pass.
                        double max_flow_util = 0.0d;

                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            double temp1 = data.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", cg_type, ins_type, pg_type, cpa_type, comp, data, t_iter);
                            double temp2 = data.Normalize_Unit_Utilities(data, temp1, "patient");
                            double temp3 = temp2;
                            // Plan type 2 utilities are scaled by std_cr_c[0] / std_cr_c[1]. For
                            // example, 10 / 5 doubles them.
                            if (ct.the_from_group.CarePlanAlt_Type == 2) { temp3 = temp2 * (data.std_cr_c[0]/data.std_cr_c[1]); } 
                            for (int yi = 0; yi < data.num_eff; yi++)
                            {
                                if ((temp3 / data.Cap_Req_Coeff_Fn_j[yi, 2]) > max_flow_util)
                                {
                                    max_flow_util = (temp3 / data.Cap_Req_Coeff_Fn_j[yi, 2]); 
                                }
                            }
                        }
                        // M is then multiplied by the RG_Capacity of the resource group whose type
                        // matches the from-grouping and divided by data.divider. For example, max
                        // 0.5 with capacity 200 and divider 100 gives 1.0.
                        double max_out_Trans_flow = max_flow_util * ig.the_system.Res_Group_List.Find(x => x.RG_Type == cgg.CapGrouping_Type).RG_Capacity;
                        max_out_Trans_flow = max_out_Trans_flow / data.divider; 

                        for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                        {
                            for (int eff_lev = 0; eff_lev < data.num_eff; eff_lev++)
                            {
                                double temp1 = data.Calculate_Patients_Unit_Cap_Flow_Utility("Opt", cg_type, ins_type, pg_type, cpa_type, comp_lev, data, t_iter);
                                double temp2 = data.Normalize_Unit_Utilities(data, temp1, "patient");
                                double temp3 = temp2;
                                if (ct.the_from_group.CarePlanAlt_Type == 2) { temp3 = temp2 * (data.std_cr_c[0] / data.std_cr_c[1]); } 
                                double util_coeff = data.Cap_Req_Coeff_Fn_j[eff_lev, 2];

                                // The utility is recomputed for each level pair, so c depends on
                                // the competition level through the utility and on the efficiency
                                // level through the divisor.
                                double Trans_flow_coeff = temp3 / util_coeff; 
                                
                                R_Group cg = ig.the_system.Res_Group_List.Find(x => x.RG_Type == cgg.CapGrouping_Type);

                                ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                                lin_expr1.AddTerm(Trans_flow_coeff, ct.u_var);
                                lin_expr1.AddTerm((-1.0d * max_out_Trans_flow), cg.z_var[ct.Period - 1, comp_lev]);
                                lin_expr1.AddTerm((-1.0d * max_out_Trans_flow), ig.m_var[ct.Period - 1, eff_lev]);
                                lin_expr1.AddTerm(-1.0d, ct.d_var);
                                // The right side is -2M, so that both z and m must equal 1 before
                                // the row tightens to d <= c*u.
                                Cplex_Model.AddGe(lin_expr1, -1.0d * max_out_Trans_flow - 1.0d * max_out_Trans_flow);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same construction as the patient rows, but the utility comes from
        /// Calculate_Institutions_Unit_Cap_Flow_Utility, is normalized with "institution", and
        /// bounds e_var on each arc.
        /// </summary>
        public void AddConstraint_Institutions_Cap_Flow_Utility_Expression(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        int cg_type = ct.the_to_group.CapGrouping_Type - 1;
                        int ins_type = ct.the_from_group.the_insgroup.IG_Type - 1;
                        int pg_type = ct.the_from_group.CapGrouping_Type - 1;
                        int cpa_type = ct.the_from_group.CarePlanAlt_Type - 1;
                        int t_iter = ct.Period;

                        double max_flow_util = 0.0d;

                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            double temp1 = data.Calculate_Institutions_Unit_Cap_Flow_Utility("Opt", cg_type, ins_type, pg_type, cpa_type, comp, data, t_iter);
                            double temp2 = data.Normalize_Unit_Utilities(data, temp1, "institution");
                            double temp3 = temp2;
                            if (ct.the_from_group.CarePlanAlt_Type == 2) { temp3 = temp2 * (data.std_cr_c[0] / data.std_cr_c[1]); } 
                            for (int yi = 0; yi < data.num_eff; yi++)
                            {
                                if ((temp3 / data.Cap_Req_Coeff_Fn_j[yi, 2]) > max_flow_util)
                                {
                                    max_flow_util = (temp3 / data.Cap_Req_Coeff_Fn_j[yi, 2]); 
                                }
                            }
                        }
                        // M is recomputed per arc from the institution utilities, so it can differ
                        // from the patient M for the same arc.
                        double max_out_Trans_flow = max_flow_util * ig.the_system.Res_Group_List.Find(x => x.RG_Type == cgg.CapGrouping_Type).RG_Capacity;
                        max_out_Trans_flow = max_out_Trans_flow / data.divider; 

                        for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                        {
                            for (int eff_lev = 0; eff_lev < data.num_eff; eff_lev++)
                            {
                                double temp1 = data.Calculate_Institutions_Unit_Cap_Flow_Utility("Opt", cg_type, ins_type, pg_type, cpa_type, comp_lev, data, t_iter);
                                double temp2 = data.Normalize_Unit_Utilities(data, temp1, "institution");
                                double temp3 = temp2;
                                if (ct.the_from_group.CarePlanAlt_Type == 2) { temp3 = temp2 * (data.std_cr_c[0] / data.std_cr_c[1]); } 
                                double util_coeff = data.Cap_Req_Coeff_Fn_j[eff_lev, 2];

                                double Trans_flow_coeff = temp3 / util_coeff;

                                R_Group cg = ig.the_system.Res_Group_List.Find(x => x.RG_Type == cgg.CapGrouping_Type);

                                ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                                lin_expr1.AddTerm(Trans_flow_coeff, ct.u_var);
                                lin_expr1.AddTerm((-1.0d * max_out_Trans_flow), cg.z_var[ct.Period - 1, comp_lev]);
                                lin_expr1.AddTerm((-1.0d * max_out_Trans_flow), ig.m_var[ct.Period - 1, eff_lev]);
                                // e_var enters with -1, which gives e <= c*u + M*(2 - z - m).
                                lin_expr1.AddTerm(-1.0d, ct.e_var);
                                Cplex_Model.AddGe(lin_expr1, -1.0d * max_out_Trans_flow - 1.0d * max_out_Trans_flow);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same construction again, with the resource utility and "resource" normalization,
        /// bounding f_var on each arc.
        /// </summary>
        public void AddConstraint_Resources_Cap_Flow_Utility_Expression(DATA data)
        {
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        int cg_type = ct.the_to_group.CapGrouping_Type - 1;
                        int ins_type = ct.the_from_group.the_insgroup.IG_Type - 1;
                        int pg_type = ct.the_from_group.CapGrouping_Type - 1;
                        int cpa_type = ct.the_from_group.CarePlanAlt_Type - 1;
                        int t_iter = ct.Period;

                        double max_flow_util = 0.0d;

                        for (int comp = 0; comp < data.num_comp; comp++)
                        {
                            double temp1 = data.Calculate_Resources_Unit_Cap_Flow_Utility("Opt", cg_type, ins_type, pg_type, cpa_type, comp, data, t_iter);
                            double temp2 = data.Normalize_Unit_Utilities(data, temp1, "resource");
                            double temp3 = temp2;
                            if (ct.the_from_group.CarePlanAlt_Type == 2) { temp3 = temp2 * (data.std_cr_c[0] / data.std_cr_c[1]); } 
                            for (int yi = 0; yi < data.num_eff; yi++)
                            {
                                if ((temp3 / data.Cap_Req_Coeff_Fn_j[yi, 2]) > max_flow_util)
                                {
                                    max_flow_util = (temp3 / data.Cap_Req_Coeff_Fn_j[yi, 2]); 
                                }
                            }
                        }
                        double max_out_Trans_flow = max_flow_util * ig.the_system.Res_Group_List.Find(x => x.RG_Type == cgg.CapGrouping_Type).RG_Capacity;
                        max_out_Trans_flow = max_out_Trans_flow / data.divider; 

                        for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                        {
                            for (int eff_lev = 0; eff_lev < data.num_eff; eff_lev++)
                            {
                                double temp1 = data.Calculate_Resources_Unit_Cap_Flow_Utility("Opt", cg_type, ins_type, pg_type, cpa_type, comp_lev, data, t_iter);
                                double temp2 = data.Normalize_Unit_Utilities(data, temp1, "resource");
                                double temp3 = temp2;
                                if (ct.the_from_group.CarePlanAlt_Type == 2) { temp3 = temp2 * (data.std_cr_c[0] / data.std_cr_c[1]); } 
                                double util_coeff = data.Cap_Req_Coeff_Fn_j[eff_lev, 2];

                                double Trans_flow_coeff = temp3 / util_coeff; 

                                R_Group cg = ig.the_system.Res_Group_List.Find(x => x.RG_Type == cgg.CapGrouping_Type);

                                ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                                lin_expr1.AddTerm(Trans_flow_coeff, ct.u_var);
                                lin_expr1.AddTerm((-1.0d * max_out_Trans_flow), cg.z_var[ct.Period - 1, comp_lev]);
                                lin_expr1.AddTerm((-1.0d * max_out_Trans_flow), ig.m_var[ct.Period - 1, eff_lev]);
                                // f_var enters with -1, which gives f <= c*u + M*(2 - z - m).
                                lin_expr1.AddTerm(-1.0d, ct.f_var);
                                Cplex_Model.AddGe(lin_expr1, -1.0d * max_out_Trans_flow - 1.0d * max_out_Trans_flow);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixes period-1 contracted capacity to the capacity contracted in the simulation. The
        /// first pass adds each period-1 ContractedCap of the simulation's institutions to the
        /// GroupCapacity of the matching contract group. The second pass sets w_var of every
        /// period-1 contract group to GroupCapacity / divider.
        /// </summary>
        public void AddConstraint_Initial_CCs(DATA data, SIMULATION MySim)
        {
            ILinearNumExpr lin_expr1;
            int time_index = 1;
            foreach (Institution ins in MySim.Sim_Model.Ins_List)
            {
                for (int cpa_iter = 0; cpa_iter < data.num_c; cpa_iter++)
                {
                    foreach (ContractedCap cc in ins.CC_List.FindAll(x => x.Period == time_index && x.CPA_Type == (cpa_iter + 1)))
                    {
                        I_Group ig = Ins_Group_List.Find(x => x.IG_Type == cc.the_ins.IG_Type);
                        R_Group rg = Res_Group_List.Find(x => x.RG_Type == cc.the_res.RG_Type);
                        CC_Group cai = ig.CC_List.Find(x => x.Period == time_index && x.the_resgroup.RG_Type == rg.RG_Type && x.CPA_Type == cc.CPA_Type);
                        // GroupCapacity is increased, not assigned. For example, contracts of 30
                        // and 20 for one institution, resource and plan type give 50, and with
                        // divider 100, w is fixed at 0.5. Any starting value or earlier call also
                        // adds to it.
                        cai.GroupCapacity = cai.GroupCapacity + cc.Capacity;
                    }
                }
            }
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CC_Group cc in ig.CC_List.FindAll(x => x.Period == time_index))
                {
                    lin_expr1 = Cplex_Model.LinearNumExpr();
                    lin_expr1.AddTerm(1.0d, cc.w_var);

                    double res_coeff_LST = cc.GroupCapacity;
                    res_coeff_LST = res_coeff_LST / data.divider; 

                    // Both ends are equal, so w is fixed exactly. Period-1 contract groups with no
                    // matching contract are fixed at their GroupCapacity / divider.
                    Cplex_Model.AddRange(res_coeff_LST, lin_expr1, res_coeff_LST);
                }
            }
        }
        
        /// <summary>
        /// Adds lower bounds that keep actors from losing what they reached earlier. The Seq
        /// argument equal to 1 selects the order of actors: PP_Seq gives patients, institutions,
        /// resources; RP_Seq gives resources, patients, institutions; IP_Seq gives institutions,
        /// resources, patients.
        /// </summary>
        public void Add_Prev_Objective_Constraints(DATA data, OPT_MODEL[,] Opt_Framework, int PP_Seq, int IP_Seq, int RP_Seq, double[,] delta)
        {
            // In iteration 1, phase 2 keeps the phase-1 result of the first actor, and phase 3
            // keeps both earlier phases. Phase 1 gets no such rows.
            if (iteration_ID == 1)
            {
                if (phase_ID == 2)
                {
                    if (PP_Seq == 1) { Add_Prev_Pat_Obj_Constraint(iteration_ID, (phase_ID - 1), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); }
                    if (RP_Seq == 1) { Add_Prev_Res_Obj_Constraint(iteration_ID, (phase_ID - 1), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); }
                    if (IP_Seq == 1) { Add_Prev_Ins_Obj_Constraint(iteration_ID, (phase_ID - 1), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); }
                }

                if (phase_ID == 3)
                {
                    if (PP_Seq == 1) { Add_Prev_Pat_Obj_Constraint(iteration_ID, (phase_ID - 2), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); }
                    if (RP_Seq == 1) { Add_Prev_Res_Obj_Constraint(iteration_ID, (phase_ID - 2), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); Add_Prev_Pat_Obj_Constraint(iteration_ID, (phase_ID - 1), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); }
                    if (IP_Seq == 1) { Add_Prev_Ins_Obj_Constraint(iteration_ID, (phase_ID - 2), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); Add_Prev_Res_Obj_Constraint(iteration_ID, (phase_ID - 1), Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); }
                }
            }

            // From iteration 2 on, each phase bounds the actor of the same phase of the previous
            // iteration, whose rows also get an upper end. The two other actors are bounded by
            // their most recent results, from this iteration or the previous one.
            if (iteration_ID > 1)
            {
                if (phase_ID == 1)
                {
                    if (PP_Seq == 1)
                    {
                        // The flag is true only for this call, so only these rows take the upper
                        // end from the earlier model's Objective_UB.
                        Objective_UB_Valid = true;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        // With PP_Seq 1 in phase 1, institutions come from phase 2 and resources
                        // from phase 3 of the previous iteration, because those are their latest
                        // results.
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID + 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (RP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID + 2, Opt_Framework, delta,data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (IP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID + 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                }
                if (phase_ID == 2)
                {
                    if (PP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        // Patients were already solved in phase 1 of this iteration, so that newer
                        // result is used instead of the previous iteration's.
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (RP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (IP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID + 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); 
                    }
                }
                if (phase_ID == 3)
                {
                    if (PP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Res_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        // In phase 3 the two other actors both have results from this iteration,
                        // from phases 1 and 2.
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                    }
                    if (RP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Ins_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Pat_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); 
                    }
                    if (IP_Seq == 1)
                    {
                        Objective_UB_Valid = true;
                        Add_Prev_Pat_Obj_Constraint(iteration_ID - 1, phase_ID, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Objective_UB_Valid = false; 

                        Add_Prev_Ins_Obj_Constraint(iteration_ID, phase_ID - 2, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq);
                        Add_Prev_Res_Obj_Constraint(iteration_ID, phase_ID - 1, Opt_Framework, delta, data, PP_Seq, IP_Seq, RP_Seq); 
                    }
                }
            }
        }

        /// <summary>
        /// For each patient group, the sum of d_var on arcs entering level-2 groupings of its type
        /// and entry period, across all institutions, must be at least (1 - delta) times the same
        /// sum in the earlier model.
        /// </summary>
        public void Add_Prev_Pat_Obj_Constraint(int prev_iteration, int prev_phase, OPT_MODEL[,] Opt_Framework, double[,] delta, DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {
            // delta is indexed by iteration - 1 and phase - 1 of the model being bounded. For
            // example, an earlier sum of 80 with delta 0.05 gives a floor of 76.
            double delta_tb_closed = delta[prev_iteration - 1, prev_phase - 1];

            foreach (P_Group pg in this.Overall_Pat_Group_List)
            {
                int period_iter = pg.Entry_Period;

                ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                double patient_util_tot = 0.0d;
                foreach (I_Group ig in this.Ins_Group_List)
                {
                    foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2 && x.CapGrouping_Type == pg.PG_Type && x.Period == period_iter))
                    {
                        foreach (CT_Group ctg in cgg.in_transfers_list)
                        {
                            lin_expr1.AddTerm(1.0d, ctg.d_var);
                            // The earlier value is found by matching InsGroupID, capgrouping_ID
                            // and CTGroup_ID in the earlier model. That model must therefore have
                            // been built with the same IDs and must still hold its solution.
                            patient_util_tot = patient_util_tot + Opt_Framework[prev_iteration - 1, prev_phase - 1].Cplex_Model.GetValue(Opt_Framework[prev_iteration - 1, prev_phase - 1].Ins_Group_List.Find(x => x.InsGroupID == ig.InsGroupID).CapGrouping_list.Find(y => y.capgrouping_ID == cgg.capgrouping_ID).in_transfers_list.Find(z => z.CTGroup_ID == ctg.CTGroup_ID).d_var);
                        }
                    }
                }

                patient_util_tot = (1 - delta_tb_closed) * patient_util_tot;

                double objective_upper_range = double.PositiveInfinity;
                if (Objective_UB_Valid) 
                { 
                    // When the flag is set, the row's upper end is the earlier model's
                    // Objective_UB; otherwise the row has no upper end.
                    objective_upper_range = Opt_Framework[prev_iteration - 1, prev_phase - 1].Objective_UB;
                }
                
                Cplex_Model.AddRange(patient_util_tot, lin_expr1, objective_upper_range);
            }
        }

        /// <summary>
        /// For each institution and period, the sum of e_var on arcs leaving its level-1 groupings
        /// must be at least (1 - delta) times the earlier model's sum for the same arcs.
        /// </summary>
        public void Add_Prev_Ins_Obj_Constraint(int prev_iteration, int prev_phase, OPT_MODEL[,] Opt_Framework, double[,] delta, DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {
            double delta_tb_closed = delta[prev_iteration - 1, prev_phase - 1];

            foreach (I_Group ig in this.Ins_Group_List)
            {
                for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
                {
                    ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                    double ins_util_tot = 0.0d;
                    foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1 && x.Period == period_iter))
                    {
                        foreach (CT_Group ctg in cgg.out_transfers_list)
                        {
                            lin_expr1.AddTerm(1.0d, ctg.e_var);
                            ins_util_tot = ins_util_tot + Opt_Framework[prev_iteration - 1, prev_phase - 1].Cplex_Model.GetValue(Opt_Framework[prev_iteration - 1, prev_phase - 1].Ins_Group_List.Find(x => x.InsGroupID == ig.InsGroupID).CapGrouping_list.Find(y => y.capgrouping_ID == cgg.capgrouping_ID).out_transfers_list.Find(z => z.CTGroup_ID == ctg.CTGroup_ID).e_var);
                        }
                    }
                    
                    ins_util_tot = (1 - delta_tb_closed) * ins_util_tot;
                    
                    double objective_upper_range = double.PositiveInfinity;
                    if (Objective_UB_Valid) 
                    { 
                        objective_upper_range = Opt_Framework[prev_iteration - 1, prev_phase - 1].Objective_UB;
                    }
                    
                    Cplex_Model.AddRange(ins_util_tot, lin_expr1, objective_upper_range);
                }
            }
        }

        /// <summary>
        /// For each resource type and period, the sum of f_var on arcs leaving level-1 groupings of
        /// that type, across all institutions, must be at least (1 - delta) times the earlier
        /// model's sum.
        /// </summary>
        public void Add_Prev_Res_Obj_Constraint(int prev_iteration, int prev_phase, OPT_MODEL[,] Opt_Framework, double[,] delta, DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {
            double delta_tb_closed = delta[prev_iteration - 1, prev_phase - 1];
            
            foreach (R_Group rg in this.Res_Group_List)
            {
                for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
                {
                    ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();
                    double res_util_tot = 0.0d;

                    foreach (I_Group ig in this.Ins_Group_List)
                    {
                        foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1 && x.CapGrouping_Type == rg.RG_Type && x.Period == period_iter))
                        {
                            foreach (CT_Group ctg in cgg.out_transfers_list)
                            {
                                lin_expr1.AddTerm(1.0d, ctg.f_var);
                                res_util_tot = res_util_tot + Opt_Framework[prev_iteration - 1, prev_phase - 1].Cplex_Model.GetValue(Opt_Framework[prev_iteration - 1, prev_phase - 1].Ins_Group_List.Find(x => x.InsGroupID == ig.InsGroupID).CapGrouping_list.Find(y => y.capgrouping_ID == cgg.capgrouping_ID).out_transfers_list.Find(z => z.CTGroup_ID == ctg.CTGroup_ID).f_var);                              
                            }
                        }
                    }
                    
                    res_util_tot = (1 - delta_tb_closed) * res_util_tot;
                    
                    double objective_upper_range = double.PositiveInfinity;
                    if (Objective_UB_Valid) 
                    { 
                        objective_upper_range = Opt_Framework[prev_iteration - 1, prev_phase - 1].Objective_UB;
                    }
                    
                    Cplex_Model.AddRange(res_util_tot, lin_expr1, objective_upper_range);
                }
            }
        }
        
        /// <summary>
        /// Maximizes the unweighted total of d, e and f over every transfer arc. Each arc is
        /// reached once, through its from-grouping's out_transfers_list.
        /// </summary>
        public void Add_Central_Objective_Function(DATA data)
        {
            ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        lin_expr1.AddTerm(1.0d, ct.d_var);
                    }
                }
            }

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        lin_expr1.AddTerm(1.0d, ct.e_var);
                    }
                }
            }

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        lin_expr1.AddTerm(1.0d, ct.f_var);
                    }
                }
            }
            Cplex_Model.AddMaximize(lin_expr1, "central obj fn.");
        }

        /// <summary>
        /// Each Seq value is compared with phase_ID to pick this phase's objective. For example,
        /// PP_Seq 2, IP_Seq 3 and RP_Seq 1 in phase 1 select the resources objective.
        /// </summary>
        public void Add_Objective_Function(DATA data, int PP_Seq, int IP_Seq, int RP_Seq)
        {
            if (phase_ID == PP_Seq) { Patients_Objective_Fn(data); }
            if (phase_ID == IP_Seq) { Institutions_Objective_Fn(data); }
            if (phase_ID == RP_Seq) { Resources_Objective_Fn(data); }
        }

        /// <summary>
        /// Maximizes the total d_var over all arcs, which the patient utility rows bound.
        /// </summary>
        public void Patients_Objective_Fn(DATA data)
        {
            ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        lin_expr1.AddTerm(1.0d, ct.d_var);
                    }
                }
            }
            Cplex_Model.AddMaximize(lin_expr1, "patients obj fn.");
        }

        /// <summary>
        /// Maximizes the total e_var over all arcs, which the institution utility rows bound.
        /// </summary>
        public void Institutions_Objective_Fn(DATA data)
        {
            ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        lin_expr1.AddTerm(1.0d, ct.e_var);
                    }
                }
            }
            Cplex_Model.AddMaximize(lin_expr1, "institutions obj fn.");
        }

        /// <summary>
        /// Maximizes the total f_var over all arcs, which the resource utility rows bound.
        /// </summary>
        public void Resources_Objective_Fn(DATA data)
        {
            ILinearNumExpr lin_expr1 = Cplex_Model.LinearNumExpr();

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cgg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cgg.out_transfers_list)
                    {
                        lin_expr1.AddTerm(1.0d, ct.f_var);
                    }
                }
            }
            Cplex_Model.AddMaximize(lin_expr1, "resources obj fn.");
        }

        /// <summary>
        /// The central model is named by problem ID only; framework models add k and m. For
        /// example, problem 3 at k 2, m 1 gives model_p3_k2_m1.lp.
        /// </summary>
        public void Export_Model_to_File(DATA data, string Opt_Problem_Type)
        {
            if (Opt_Problem_Type == "Central_Opt")
            {
                Cplex_Model.ExportModel("models_solutions/central_opt_p" + data.problem_ID.ToString() + ".lp");
            }
            else
            {
                Cplex_Model.ExportModel("models_solutions/model_p" + data.problem_ID.ToString() + "_k" + iteration_ID.ToString() + "_m" + phase_ID.ToString() + ".lp");
            }
        }

        public void Solve_Model(int k, int m, DATA data, string Opt_Problem_Type)
        {
            int CPLEXErrorFlag = -1; // CPLEXErrorFlag = 1 (Optimal); 2 (Feasible); 3 (Infeasible); 4 (Unknown); 5 (Unbounded); 6 (InfeasibleOrUnbounded); 7 (Error)
            int CPLEX_time = 0; 

            // The time limit depends on the model: k = m = 0 uses the central time, k = m = 1 uses
            // the initial framework time, and all other models use the regular time.
            if ((k == 0 && m == 0) == true) 
            { 
                CPLEX_time = data.Central_Opt_Soln_Time; 
            } 
            else if ((k == 1 && m == 1) == true) 
            { 
                CPLEX_time = data.Opt_Framework_Initial_Soln_Time; 
            } 
            else 
            { 
                CPLEX_time = data.Opt_Framework_Regular_Soln_Time; 
            }

            // Loops until a status other than Unknown is returned. Each Unknown status doubles the
            // time limit before the next attempt, for example 60, then 120, then 240 seconds.
            while (true)
            {
                if (CPLEXErrorFlag == 4) { CPLEX_time = 2 * CPLEX_time; Console.WriteLine("                    ..........................."); Console.WriteLine("                    ......CPLEX IS RESTARTING WITH double TIME !!!... (=" + CPLEX_time.ToString() + " SECONDS)"); Console.WriteLine("                    ..........................."); }
                double CPLEX_time_start = Cplex_Model.CplexTime;
                
                // The MIP start pairs this model's prev_vars with the saved prev_values by
                // position, so the two models must have created the same variables in the same
                // order. The central model gets no start; k = m = 1 gets one only if values
                // already exist.
                if ((k == 0 && m == 0) == false)
                {
                    if ((k == 1 && m == 1) == true)
                    {
                        if (the_opt_methodology.prev_values != null)
                        {
                            Cplex_Model.AddMIPStart(the_opt_methodology.prev_vars, the_opt_methodology.prev_values);
                        }
                    }
                    else
                    {
                        // The start is added inside the loop, so each restart adds it again.
                        Cplex_Model.AddMIPStart(the_opt_methodology.prev_vars, the_opt_methodology.prev_values);
                    }
                }

                // The time limit is CPLEX_time seconds, the solve stops at a 1% relative MIP gap,
                // and the working memory parameter is set to 4096.
                Cplex_Model.SetParam(Cplex.DoubleParam.TiLim, CPLEX_time);
                Cplex_Model.SetParam(Cplex.DoubleParam.EpGap, 0.01);
                Cplex_Model.SetParam(Cplex.DoubleParam.WorkMem, 4096);
                
                Cplex_Model.Solve();
                
                double CPLEX_time_end = Cplex_Model.CplexTime;
                
                // Only this attempt's time is kept, because Soln_Time is overwritten on every
                // pass.
                Soln_Time = CPLEX_time_end - CPLEX_time_start;

                if (Cplex_Model.GetStatus() == Cplex.Status.Optimal) { CPLEXErrorFlag = 1; break; }
                if (Cplex_Model.GetStatus() == Cplex.Status.Feasible) { CPLEXErrorFlag = 2; break; }
                if (Cplex_Model.GetStatus() == Cplex.Status.Infeasible) { CPLEXErrorFlag = 3; break; }
                if (Cplex_Model.GetStatus() == Cplex.Status.Unknown) { CPLEXErrorFlag = 4;  continue; }
                if (Cplex_Model.GetStatus() == Cplex.Status.Unbounded) { CPLEXErrorFlag = 5; break; }
                if (Cplex_Model.GetStatus() == Cplex.Status.InfeasibleOrUnbounded) { CPLEXErrorFlag = 6; break; }
                if (Cplex_Model.GetStatus() == Cplex.Status.Error) { CPLEXErrorFlag = 7; break; }
            }

            // Values are saved only for Optimal or Feasible. On any other outcome, prev_values
            // keeps the earlier model's values and vars is not cleared.
            if (CPLEXErrorFlag == 1 || CPLEXErrorFlag == 2)
            {
                if (the_opt_methodology != null)
                {
                    // Saves this solution as the MIP start for the next model, then drops the
                    // variable arrays. The next Create_Objects_and_Variables allocates new ones.
                    the_opt_methodology.prev_values = Cplex_Model.GetValues(the_opt_methodology.prev_vars);
                    the_opt_methodology.vars = null; 
                    the_opt_methodology.prev_vars = null;
                    the_opt_methodology.vars_iter = 0;
                }
                Gap_Value = Cplex_Model.MIPRelativeGap;

                if (Opt_Problem_Type == "Central_Opt")
                {
                    Cplex_Model.WriteSolution("soln_central_opt_p" + data.problem_ID.ToString() + ".lp");
                }
                else
                {
                    Cplex_Model.WriteSolution("soln_framework_opt_p" + data.problem_ID.ToString() + "_k" + iteration_ID.ToString() + "_m" + phase_ID.ToString() + ".lp");
                }
            }
        }

        /// <summary>
        /// Reads every variable's value into the matching object's _value field, then builds the
        /// per-type, per-period utility totals. The model must have a solution, because every
        /// GetValue depends on one.
        /// </summary>
        public void Record_Objective_Value_and_Solutions(DATA data)
        {
            int counter = 0;
            
            foreach (P_Group pg in Overall_Pat_Group_List)
            {
                foreach (CPA_Group cp in pg.Alt_CP_List)
                {
                    cp.y_value = Cplex_Model.GetValue(cp.y_var);
                    counter++;
                }
            }

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CA_Group ca in cg.CA_list)
                    {
                        ca.x_value = Cplex_Model.GetValue(ca.x_var);
                        counter++;
                    }
                }
            }

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CT_Group ct in cg.out_transfers_list)
                    {
                        ct.u_value = Cplex_Model.GetValue(ct.u_var);
                        counter++;
                    }
                }
            }
            
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group cg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 1))
                {
                    foreach (CC_Group cc in cg.CC_List)
                    {
                        cc.v_value = Cplex_Model.GetValue(cc.v_var);
                        counter++;
                        cc.w_value = Cplex_Model.GetValue(cc.w_var);
                        counter++;
                        // h and f are read only for periods up to num_t_opt - Lead_Time. For
                        // example, 6 periods with lead time 2 give periods 1..4. These are the
                        // periods whose h and f appear in the hire and fire rows.
                        if (cc.Period <= data.num_t_opt - cc.the_resgroup.Lead_Time)
                        {
                            cc.h_value = Cplex_Model.GetValue(cc.h_var);
                            counter++;
                            cc.f_value = Cplex_Model.GetValue(cc.f_var);
                            counter++;
                        }

                    }
                }
            }

            
            foreach (I_Group ig in Ins_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    for (int cap_level = 0; cap_level < data.num_eff; cap_level++)
                    {
                        ig.m_value[t_iter, cap_level] = Cplex_Model.GetValue(ig.m_var[t_iter, cap_level]); 
                        counter++;
                        ig.n_value[t_iter, cap_level] = Cplex_Model.GetValue(ig.n_var[t_iter, cap_level]);
                        counter++;
                    }
                }
            }

            foreach (R_Group rg in Res_Group_List)
            {
                for (int t_iter = 0; t_iter < data.num_t_opt; t_iter++)
                {
                    for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                    {
                        rg.z_value[t_iter, comp_lev] = Cplex_Model.GetValue(rg.z_var[t_iter, comp_lev]);
                        counter++;
                        rg.s_value[t_iter, comp_lev] = Cplex_Model.GetValue(rg.s_var[t_iter, comp_lev]);
                        counter++;
                    }
                }
            }

            // Each arc is reached here through its to-grouping's in_transfers_list. The u values
            // were read through out_transfers_list above.
            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CT_Group ct in gg.in_transfers_list)
                    {
                        ct.d_value = Cplex_Model.GetValue(ct.d_var);
                        counter++;
                        ct.e_value = Cplex_Model.GetValue(ct.e_var);
                        counter++;
                        ct.f_value = Cplex_Model.GetValue(ct.f_var);
                        counter++;
                    }
                }
            } 

            foreach (I_Group ig in Ins_Group_List)
            {
                foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.CapGrouping_Level == 2))
                {
                    foreach (CT_Group ct in gg.in_transfers_list)
                    {                        
                        // Values are scaled back by divider and added by patient type (the
                        // to-grouping's type), institution type and resource type (the
                        // from-grouping's type) in the arc's period. For example, d 0.4 with
                        // divider 100 adds 40.
                        PatGroup_Obj_Values_pg_t[gg.CapGrouping_Type - 1, gg.Period - 1] += ct.d_value * data.divider;
                        InsGroup_Obj_Values_ig_t[ig.IG_Type - 1, gg.Period - 1] += ct.e_value * data.divider;
                        ResGroup_Obj_Values_rg_t[ct.the_from_group.CapGrouping_Type - 1, gg.Period - 1] += ct.f_value * data.divider;
                    }
                }
            }
            
            Objective_Value = Cplex_Model.GetObjValue();
            // BestObjValue is CPLEX's best bound. Later models can use it as the upper end of
            // their previous-objective rows.
            Objective_UB = Cplex_Model.BestObjValue;
        }

        /// <summary>
        /// Builds the report arrays from the recorded _value fields, scaled back by divider. Values
        /// at or below data.epsilon are ignored in the capacity totals and home care shares.
        /// </summary>
        public void Calculate_and_Record_Statistics(DATA data)
        {
            #region welfare analysis: calculating socio-economic welfare i.e. efficiency
            double Int_Cap_Util = 0; //utilized capacity for one institution
            double Int_Cap_Cont = 0; //contracted capacity for one institution

            for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
            {
                for (int ig_iter = 1; ig_iter <= data.num_ig; ig_iter++)
                {
                    I_Group ig = Ins_Group_List.Find(x => x.IG_Type == ig_iter);
                    // The two totals are reset for each institution and period, so the efficiency
                    // ratio covers one institution in one period only.
                    Int_Cap_Util = 0;
                    Int_Cap_Cont = 0;
                    foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.Period == period_iter && x.CapGrouping_Level == 1))
                    {
                        if (gg.CC_List != null)
                        {
                            foreach (CC_Group cc in gg.CC_List)
                            {
                                if (cc.the_instant_group.CarePlanAlt_Type == 1) //hospital care plan alternative
                                {
                                    if (cc.w_value > data.epsilon)
                                    {
                                        Contracted_Hospital_Capacity_ig_t[ig.IG_Type - 1, period_iter - 1] += cc.w_value * data.divider ; //capacity needed for hospital care units
                                        Int_Cap_Cont += cc.w_value * data.divider;
                                    }
                                    if (cc.v_value > data.epsilon)
                                    {
                                        Utilized_Hospital_Capacity_ig_t[ig.IG_Type - 1, period_iter - 1]+= cc.v_value * data.divider ;
                                        Int_Cap_Util += cc.v_value * data.divider;
                                    }
                                }
                                else if (cc.the_instant_group.CarePlanAlt_Type == 2) //home care care plan alternative
                                {
                                    if (cc.w_value > data.epsilon)
                                    {
                                        Contracted_HomeCare_Capacity_ig_t[ig.IG_Type - 1, period_iter - 1] += cc.w_value * data.divider;
                                        Int_Cap_Cont += cc.w_value * data.divider;
                                    }
                                    if (cc.v_value > data.epsilon)
                                    {
                                        Utilized_HomeCare_Capacity_ig_t[ig.IG_Type - 1, period_iter - 1] += cc.v_value * data.divider;
                                        Int_Cap_Util += cc.v_value * data.divider;
                                    }
                                }
                            }
                        }
                    }
                    // For example, 45 utilized of 60 contracted gives 0.75. A value of -1 marks an
                    // institution and period with no contracted capacity above epsilon.
                    if (Int_Cap_Cont > data.epsilon) { Institution_Efficiency_ig_t[ig.IG_Type - 1, period_iter - 1] = Int_Cap_Util / Int_Cap_Cont; }
                    else { Institution_Efficiency_ig_t[ig.IG_Type - 1, period_iter - 1] = -1; }

                    foreach (CG_Group gg in ig.CapGrouping_list.FindAll(x => x.Period == period_iter && x.CapGrouping_Level == 2))
                    {
                        if (gg.CA_list != null)
                        {
                            foreach (CA_Group ca in gg.CA_list)
                            {
                                if (ca.the_capgroup.CarePlanAlt_Type == 1) //hospital care plan alternative
                                {
                                    if (ca.x_value > data.epsilon)
                                    {
                                        Allocated_Hospital_Capacity_ig_t[ig.IG_Type - 1, period_iter - 1] += ca.x_value * data.divider; //capacity needed for hospital care units
                                    }
                                }
                                else if (ca.the_capgroup.CarePlanAlt_Type == 2) //home care care plan alternative
                                {
                                    if (ca.x_value > data.epsilon)
                                    {
                                        Allocated_HomeCare_Capacity_ig_t[ig.IG_Type - 1, period_iter - 1] += ca.x_value * data.divider;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
            {
                foreach (R_Group rg in Res_Group_List)
                {
                    // RG_Capacity is not scaled by divider, so it already matches the report scale.
                    double rg_capacity = rg.RG_Capacity; 

                    // Added once per period, so each entry equals RG_Capacity as long as this
                    // method runs once.
                    Available_Resource_Capacity_rg_t[rg.RG_Type - 1, period_iter - 1] += rg_capacity;

                    foreach (CC_Group cc in rg.CC_List.FindAll(x => x.Period == period_iter))
                    {
                        if (cc.w_value > data.epsilon)
                        {
                            Contracted_Resource_Capacity_rg_t[rg.RG_Type - 1, period_iter - 1] += cc.w_value * data.divider;
                        }
                    }
                }
            }

            for (int period_iter = 1; period_iter <= data.num_t_opt; period_iter++)
            {
                foreach (P_Group pg in Overall_Pat_Group_List.FindAll(x => x.Entry_Period == period_iter))
                {
                    // Adds up y of the home care alternatives (plan type 2), across institutions,
                    // for one patient type and entry period. Since each group's y values add up to
                    // 1, the result is its home care share. For example, 0.3 + 0.2 = 0.5.
                    foreach (CPA_Group cp in pg.Alt_CP_List.FindAll(x => x.CPA_Type == 2 && x.y_value > data.epsilon))
                    {
                        P_HomeCare_Ratio_Opt_pg_t[pg.PG_Type - 1, period_iter - 1] += cp.y_value;
                    }
                }
            }

            foreach (R_Group rg in Res_Group_List)
            {
                for (int period_iter = 0; period_iter < data.num_t_opt; period_iter++)
                {
                    for (int comp_lev = 0; comp_lev < data.num_comp; comp_lev++)
                    {
                        // This stores the 0-based index of the selected level. A z value that
                        // rounds to 1 counts as selected; if none does, the entry stays 0.
                        if (Math.Round(rg.z_value[period_iter, comp_lev]) == 1) { R_Comp_Level_Opt_rg_t[rg.RG_Type - 1, period_iter] = comp_lev; }
                    }
                }
            }

            foreach (I_Group ig in Ins_Group_List)
            {
                for (int period_iter = 0; period_iter < data.num_t_opt; period_iter++)
                {
                    for (int cap_level = 0; cap_level < data.num_eff; cap_level++)
                    {
                        // Stores the 0-based index of the efficiency level whose m rounds to 1. If
                        // none does, the entry stays 0.
                        if (Math.Round(ig.m_value[period_iter, cap_level]) == 1) { I_Efficiency_Level_Opt_ig_t[ig.IG_Type - 1, period_iter] = cap_level; }
                    }
                }
            }           
            #endregion
        }

        public string Write_Opt_Periods_Header(DATA data, string stat_phrase)
        {
            // For example, num_t_opt 3 and "Pat_Group" give "Iter ;Phase ;Pat_Group;t1;t2;t3".
            string header_line = "Iter"+" ;"+ "Phase"+" ;" + stat_phrase;

            for (int bb = 1; bb <= data.num_t_opt; bb++)
            {
                header_line = header_line + ";" + "t" + bb.ToString();
            }
            return header_line;
        }

        public string Write_Array_Through_Time(DATA data, int row_index, int num_t, double[,] array)
        {
            // Starting from null works because C# treats a null string as empty when
            // concatenating. Each value is followed by ";". For example, 1.5 and 2 give "1.5;2;".
            // With num_t 0 the result stays null.
            string each_line = null; 

            for (int bb = 0; bb < num_t; bb++)
            {
                each_line = each_line + array[row_index, bb].ToString() + ";";
            }
            return each_line;
        }

        public string Write_Blanks_Through_Time(DATA data, int row_index, int num_t, double[,] array)
        {
            // The output depends only on num_t. For example, 3 gives "-;-;-;".
            string each_line = null;

            for (int bb = 0; bb < num_t; bb++)
            {
                each_line += "-" + ";";
            }
            return each_line;
        }

        public string Write_Array_Timely_Totals(DATA data, int num_rows, int num_t, double[,] array)
        {
            // Adds up column i over the first num_rows rows for each period. For example, rows
            // [1,2] and [3,4] give "4;6;".
            string each_line = null;

            for (int i = 0; i < num_t; i++)
            {
                double total_val = 0;
                for (int j = 0; j < num_rows; j++)
                {
                    total_val += array[j, i];
                }
                each_line = each_line + total_val.ToString() + ";";
            }
            return each_line;
        }

        /// <summary>
        /// Writes patient, institution and resource utility tables. The central model is labelled
        /// iteration 0, phase 0, followed by every iteration 1..curr_iteration and phase 1..num_m.
        /// Framework slots that are null get dash rows, which keeps the rows aligned.
        /// </summary>
        public void Utilities_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("ACTORS' UTILITIES");
            text.WriteLine(" ");

            #region patient group
            text.WriteLine(Write_Opt_Periods_Header(data, "Pat_Group"));

            int iter_id = 0;
            int phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.PatGroup_Obj_Values_pg_t;

            for (int bb = 1; bb <= data.num_pg; bb++)
            {
                line = iter_id.ToString() +";" +phase_id.ToString()+ ";PG_" + bb.ToString() + ";" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";PG_Total;" + Write_Array_Timely_Totals(data, data.num_pg, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    // A null slot is a model not built yet, for example later phases of the
                    // current iteration.
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].PatGroup_Obj_Values_pg_t;

                        for (int cc = 1; cc <= data.num_pg; cc++)
                        {
                            line = aa.ToString()+";"+bb.ToString() + ";PG_" + cc.ToString() + ";" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";PG_Total;" + Write_Array_Timely_Totals(data, data.num_pg, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_pg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";PG_" + cc.ToString() + ";" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";PG_Total;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion

            text.WriteLine(" ");
            
            #region institution group
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.InsGroup_Obj_Values_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + ";" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_Total;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].InsGroup_Obj_Values_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + ";" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + ";" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion

            text.WriteLine(" ");

            #region resource group
            text.WriteLine(Write_Opt_Periods_Header(data, "Res_Group"));

            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.ResGroup_Obj_Values_rg_t;

            for (int bb = 1; bb <= data.num_rg; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";RG_" + bb.ToString() + ";" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";RG_Total;" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].ResGroup_Obj_Values_rg_t;

                        for (int cc = 1; cc <= data.num_rg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";RG_" + cc.ToString() + ";" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";RG_Total;" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_rg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";RG_" + cc.ToString() + ";" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";RG_Total;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Writes institution hospital and home care contracts and allocations, efficiencies and
        /// resource contracts, each as a central row block followed by the framework blocks. The
        /// efficiency section has no total rows.
        /// </summary>
        public void Contracts_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine(" ");
            text.WriteLine("INSTITUTION HOSPITAL CARE CONTRACTS");

            #region institutions hospital care contracts
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            int iter_id = 0;
            int phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.Contracted_Hospital_Capacity_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + "_Hospital_Cap;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_Total_Hospital_Cap;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].Contracted_Hospital_Capacity_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_Hospital_Cap;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_Hospital_Cap;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_Hospital_Cap;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_Hospital_Cap;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion

            text.WriteLine(" ");
            text.WriteLine("INSTITUTION HOME CARE CONTRACTS");

            #region institutions home care contracts
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.Contracted_HomeCare_Capacity_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + "_HomeCare_Cap;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_Total_HomeCare_Cap;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].Contracted_HomeCare_Capacity_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_HomeCare_Cap;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_HomeCare_Cap;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_HomeCare_Cap;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_HomeCare_Cap;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion

            text.WriteLine(" ");
            text.WriteLine("INSTITUTION HOSPITAL ALLOCATIONS");

            #region institutions hospital allocations
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.Allocated_Hospital_Capacity_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + "_Hospital_Alloc;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_Total_Hospital_Alloc;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].Allocated_Hospital_Capacity_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_Hospital_Alloc;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_Hospital_Alloc;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_Hospital_Alloc;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_Hospital_Alloc;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion

            text.WriteLine(" ");
            text.WriteLine("INSTITUTION HOME CARE ALLOCATIONS");

            #region institutions home care allocations
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.Allocated_HomeCare_Capacity_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + "_HomeCare_Alloc;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_Total_HomeCare_Alloc;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].Allocated_HomeCare_Capacity_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_HomeCare_Alloc;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_HomeCare_Alloc;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_HomeCare_Alloc;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";IG_Total_HomeCare_Alloc;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion

            text.WriteLine(" ");
            text.WriteLine("INSTITUTION EFFICIENCIES (%)");

            #region institutions efficiencies
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.Institution_Efficiency_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + "_Utilized/Contracted;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";Total;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].Institution_Efficiency_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_Utilized/Contracted;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_Utilized/Contracted;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                }
            }
            #endregion

            text.WriteLine(" ");
            text.WriteLine("RESOURCE CONTRACTS");

            #region resources contracts
            text.WriteLine(Write_Opt_Periods_Header(data, "Ins_Group"));

            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.Contracted_Resource_Capacity_rg_t;

            for (int bb = 1; bb <= data.num_rg; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";RG_" + bb.ToString() + "contracted;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";Total;" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].Contracted_Resource_Capacity_rg_t;

                        for (int cc = 1; cc <= data.num_rg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";RG_" + cc.ToString() + "contracted;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";Total;" + Write_Array_Timely_Totals(data, data.num_rg, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_rg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";RG_" + cc.ToString() + "contracted;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";Total;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Writes the home care shares of the patient types, then the institutions' contracted home
        /// care capacity with totals. The share table has no total row.
        /// </summary>
        public void CarePlans_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("");
            text.WriteLine("CARE PLAN DISTRIBUTION");

            text.WriteLine("");
            text.WriteLine(Write_Opt_Periods_Header(data, "for Patients"));

            #region patients
            int iter_id = 0;
            int phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.P_HomeCare_Ratio_Opt_pg_t;

            for (int bb = 1; bb <= data.num_pg; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";PG_" + bb.ToString() + "_homecare_plan_ratio;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].P_HomeCare_Ratio_Opt_pg_t;

                        for (int cc = 1; cc <= data.num_pg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";PG_" + cc.ToString() + "_homecare_plan_ratio;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_pg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";PG_" + cc.ToString() + "_homecare_plan_ratio;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                }
            }
            #endregion

            text.WriteLine("");
            text.WriteLine(Write_Opt_Periods_Header(data, "for Institutions"));

            #region institutions
            iter_id = 0;
            phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.Contracted_HomeCare_Capacity_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + "_homecare_cap;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }
            line = iter_id.ToString() + ";" + phase_id.ToString() + ";Total;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
            text.WriteLine(line);

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].Contracted_HomeCare_Capacity_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_homecare_cap;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";Total;" + Write_Array_Timely_Totals(data, data.num_ig, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_homecare_cap;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                        line = aa.ToString() + ";" + bb.ToString() + ";Total;" + Write_Blanks_Through_Time(data, 0, data.num_t_opt, my_array);
                        text.WriteLine(line);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// Writes the 0-based competition level recorded for each resource type and period.
        /// </summary>
        public void Competition_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("");
            text.WriteLine("SYSTEM LEVEL FUNCTIONS:");
            text.WriteLine("COMPETITION LEVELS");
            text.WriteLine("");
            text.WriteLine(Write_Opt_Periods_Header(data, "for Resources"));

            #region competition level
            int iter_id = 0;
            int phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.R_Comp_Level_Opt_rg_t;

            for (int bb = 1; bb <= data.num_rg; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";RG_" + bb.ToString() + "_comp_level;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].R_Comp_Level_Opt_rg_t;

                        for (int cc = 1; cc <= data.num_rg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";RG_" + cc.ToString() + "_comp_level;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_rg; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";RG_" + cc.ToString() + "_comp_level;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                }
            }
            #endregion 
        }

        /// <summary>
        /// Writes the 0-based efficiency level recorded for each institution type and period.
        /// </summary>
        public void Efficiency_Reporter(DATA data, int curr_iteration, int curr_phase, TextWriter text, string line, double[,] my_array)
        {
            text.WriteLine("");
            text.WriteLine("EFFICIENCY LEVELS");
            text.WriteLine("");
            text.WriteLine(Write_Opt_Periods_Header(data, "for Institutions"));

            #region efficiency level
            int iter_id = 0;
            int phase_id = 0;

            //for main central opt. model
            my_array = this.the_opt_methodology.Central_Opt_Model.I_Efficiency_Level_Opt_ig_t;

            for (int bb = 1; bb <= data.num_ig; bb++)
            {
                line = iter_id.ToString() + ";" + phase_id.ToString() + ";IG_" + bb.ToString() + "_eff_level;" + Write_Array_Through_Time(data, bb - 1, data.num_t_opt, my_array);
                text.WriteLine(line);
            }

            //for main opt. framework
            for (int aa = 1; aa <= curr_iteration; aa++)
            {
                for (int bb = 1; bb <= data.num_m; bb++)
                {
                    if (this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1] != null)
                    {
                        my_array = this.the_opt_methodology.Opt_Framework_Array[aa - 1, bb - 1].I_Efficiency_Level_Opt_ig_t;

                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_eff_level;" + Write_Array_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                    else
                    {
                        for (int cc = 1; cc <= data.num_ig; cc++)
                        {
                            line = aa.ToString() + ";" + bb.ToString() + ";IG_" + cc.ToString() + "_eff_level;" + Write_Blanks_Through_Time(data, cc - 1, data.num_t_opt, my_array);
                            text.WriteLine(line);
                        }
                    }
                }
            }
            #endregion
        }

        public void Optimization_Reporter(DATA data, int curr_iteration, int curr_phase)
        {
            #region opening the output file
            // The name combines problem ID, k, m, the date and hour.minute. Minutes are not
            // zero-padded, so 9:05 gives "9.5". The Docs/Outputs folder must already exist for
            // StreamWriter to open the file.
            filepath = "Docs/Outputs/Optimization_Report_P" + data.problem_ID.ToString() + "_at_k_" + curr_iteration.ToString() + "_m" + curr_phase.ToString() + "_" + DateTime.Now.ToString("d.MM.yyyy") + "_" + DateTime.Now.Hour.ToString() + "." + DateTime.Now.Minute.ToString() + ".csv";
            text = new StreamWriter(filepath);

            text.WriteLine("OPTIMIZATION ALGORITHM");
            text.WriteLine(" ");

            // These arrays are only placeholders, because each section reporter replaces my_array
            // with a model's array before writing.
            my_array = new double[2, 1000];
            my_array2 = new double[2, 1000];
            #endregion

            Utilities_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            Contracts_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            CarePlans_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            Competition_Reporter(data, curr_iteration, curr_phase, text, line, my_array);
            Efficiency_Reporter(data, curr_iteration, curr_phase, text, line, my_array);

            #region writing scenario details
            // Closing the writer flushes everything written by the five sections to the file.
            text.Close();
            #endregion
        }

        public double ro(double number)
        {
            // Rounds to 8 decimal places with Math.Round's default midpoint rule, which rounds
            // halves to the even digit.
            return Math.Round(number, 8);
        }
    }
}
