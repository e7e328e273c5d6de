/*
 * Builds one resource group and, for every period up to num_t_opt and every competition level up
 * to num_comp, a binary CPLEX variable z and a continuous, nonnegative variable s. Registration in
 * the methodology's vars puts all z variables first and then all s variables, each period by
 * period and level by level, so that order fixes their positions. CC_List starts empty and is
 * filled by each CC_Group built for this resource group.
 */
using System;
using System.Collections.Generic;
using ILOG.CPLEX;
using ILOG.Concert;

namespace EvdeBakim {
    class R_Group
    {
        // In order of "Definitions" section in the formulation
        public int RG_Type;
        public double RG_Capacity; // Capacity
        
        public OPT_MODEL the_system;       
   
        public int Lead_Time;

        // CC groups of this resource group, over all institution groups, care plan types and periods
        public List<CC_Group> CC_List;



        public string ResGroup_ID;

        public INumVar[,] z_var;// 1 when the group is at competition level l in period t
        public string[,] z_name;
        public double[,] z_value;
                
        public INumVar[,] s_var;// contracted share of the group's capacity, inside competition level l's interval
        public string[,] s_name;
        public double[,] s_value;

        // Constructor method
        public R_Group(int type, OPT_MODEL the_sys, double cap, int LT, int horizon, DATA data, Cplex Cplex_Model)
        {
            // Initialize model indices
            this.RG_Type = type;
            this.RG_Capacity = cap;
            this.Lead_Time = LT;

            this.the_system = the_sys;

            this.CC_List = new List<CC_Group>();

            // ResGroup_ID, for example r2, forms part of the ID of every CC_Group built with this
            // group.
            this.ResGroup_ID = "r" + RG_Type.ToString();          

            // Initialize variables
            this.z_var = new INumVar[data.num_t_opt, data.num_comp];
            // The _value arrays are only allocated here and hold zeros until something writes to
            // them.
            this.z_name = new string[data.num_t_opt, data.num_comp];
            this.z_value = new double[data.num_t_opt, data.num_comp];

            for (int i = 0; i < data.num_t_opt; i++)
                for (int k = 0; k < data.num_comp; k ++)
                {
                    // Array indices start at 0 and name indices start at 1: for RG_Type 2,
                    // z_var[0,0] is named z(t1,r2,l1).
                    this.z_name[i, k] = "z(t" + (i + 1).ToString() + ",r" + RG_Type.ToString() + ",l" + (k + 1).ToString() + ")";
                    this.z_var[i, k] = Cplex_Model.BoolVar(z_name[i, k]);
                    // A null methodology skips registration and leaves vars_iter unchanged, but
                    // the variables are still created in the model.
                    if (the_system.the_opt_methodology != null)
                    {
                        the_system.the_opt_methodology.vars[the_system.the_opt_methodology.vars_iter] = z_var[i, k];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }

            this.s_var = new INumVar[data.num_t_opt, data.num_comp];
            this.s_name = new string[data.num_t_opt, data.num_comp];
            this.s_value = new double[data.num_t_opt, data.num_comp];

            for (int m = 0; m < data.num_t_opt; m++)
                for (int r = 0; r < data.num_comp; r++)
                {
                    this.s_name[m, r] = "s(t" + (m + 1).ToString() + ",r" + RG_Type.ToString() + ",l" + (r + 1).ToString() + ")";
                    this.s_var[m, r] = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, s_name[m, r]);
                    if (the_system.the_opt_methodology != null)
                    {
                        the_system.the_opt_methodology.vars[the_system.the_opt_methodology.vars_iter] = s_var[m, r];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }

        }
    }
}
