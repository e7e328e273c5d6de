/*
 * Builds one contracted-capacity record, with its CPLEX variables, for an institution group,
 * resource group, care plan type, level-1 capacity grouping and period. The constructor adds the
 * record to the CC_List of all three parents. It then creates continuous, nonnegative variables v
 * and w, and creates h and f only for periods early enough to leave room for the standard lead
 * time. Each variable is stored in the methodology's vars at vars_iter, which then advances, so
 * the order of construction fixes each variable's position.
 */
using System;
using ILOG.CPLEX;
using ILOG.Concert;

namespace EvdeBakim {
    /// <summary>
    /// One pairing of institution group, resource group, care plan alternative type, capacity
    /// grouping and period. The constructor registers the object in all three parents' CC_List.
    /// </summary>
    class CC_Group
    {
        /// <summary>
        /// CG_Group.Idle_Capacity sums this over the grouping's CC_List to get the grouping's total
        /// capacity.
        /// </summary>
        public double GroupCapacity; // hours
        public int Period;
        public I_Group the_insgroup;
        public R_Group the_resgroup;
        public CG_Group the_instant_group;
        public int CPA_Type;


        public string CCGroup_ID;      

        public INumVar v_var;// contracted capacity used, sent out as transfers
        public string v_name;
        public double v_value;

        public INumVar w_var;// contracted capacity
        public string w_name;
        public double w_value;

        public INumVar h_var;// capacity hired, added to w after the lead time
        public string h_name;
        public double h_value;

        public INumVar f_var;// capacity fired, taken from w after the lead time
        public string f_name;
        public double f_value;

        // Constructor method
        public CC_Group(I_Group ig, R_Group rg, int cp_type, CG_Group capgroup, int time_index, double capacity, DATA data, Cplex Cplex_Model)
        {

            the_insgroup = ig;
            the_resgroup = rg;
            the_instant_group = capgroup;
            this.CPA_Type = cp_type;
            this.Period = time_index;
            this.GroupCapacity = capacity;


            the_insgroup.CC_List.Add(this);
            the_resgroup.CC_List.Add(this);
            // The grouping's CC_List exists only at level 1, so capgroup must be a level-1
            // grouping.
            the_instant_group.CC_List.Add(this);


            // For institution i1, resource r2, care plan type 3 and period 4, the ID is
            // i1-r2.c3.t4.
            CCGroup_ID = ig.InsGroupID + "-" + rg.ResGroup_ID + ".c" + this.CPA_Type.ToString() + ".t" + time_index.ToString();


            v_name = "v(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + this.CPA_Type.ToString() + ",g" + the_instant_group.CapGrouping_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
            v_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, v_name);
            if (the_resgroup.the_system.the_opt_methodology != null)
            {
                the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = v_var;
                the_resgroup.the_system.the_opt_methodology.vars_iter++;
            }


            // Unlike the v name, the w name has no grouping index, so records that differ only in
            // capacity grouping get the same w name.
            w_name = "w(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + this.CPA_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
            w_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, w_name);
            if (the_resgroup.the_system.the_opt_methodology != null)
            {
                the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = w_var;
                the_resgroup.the_system.the_opt_methodology.vars_iter++;
            }


            // With num_t_opt 12 and std_LT_rg 2, periods 1 to 10 get h and f. For periods 11 and
            // 12, h_var and f_var stay null and nothing more is added to vars, so code that uses h
            // and f must skip those periods.
            if (Period <= data.num_t_opt - data.std_LT_rg)
            {
                h_name = "h(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + this.CPA_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
                h_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, h_name);
                if (the_resgroup.the_system.the_opt_methodology != null)
                {
                    the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = h_var;
                    the_resgroup.the_system.the_opt_methodology.vars_iter++;
                }

                f_name = "f(t" + Period.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + this.CPA_Type.ToString() + ",r" + the_resgroup.RG_Type.ToString() + ")";
                f_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, f_name);
                if (the_resgroup.the_system.the_opt_methodology != null)
                {
                    the_resgroup.the_system.the_opt_methodology.vars[the_resgroup.the_system.the_opt_methodology.vars_iter] = f_var;
                    the_resgroup.the_system.the_opt_methodology.vars_iter++;
                }
            }
        }
    }
}
