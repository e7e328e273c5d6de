using System;
using System.Collections.Generic;
using ILOG.CPLEX;
using ILOG.Concert;

namespace EvdeBakim {
    /// <summary>
    /// One institution group. It owns the m and n variables over every period and every eff index.
    /// It also collects the CC, CPA and capacity grouping objects that register themselves with it.
    /// </summary>
    class I_Group
    {    
        // In order of "Definitions" section in the formulation
        public int IG_Type;
        public OPT_MODEL the_system;
        
        // CC groups of this institution group, over all care plan types, resource groups and periods
        public List<CC_Group> CC_List;


        // Care plan alternatives this institution group offers to the patient groups
        public List<CPA_Group> Offered_CP_List;

        // Capacity groupings of this institution group, over all care plan types
        public List<CG_Group> CapGrouping_list;




        public string InsGroupID;      

        public INumVar[,] m_var;// 1 when the group works at efficiency level j in period t
        public string[,] m_name;
        public double[,] m_value;      

        public INumVar[,] n_var;// share of patients selecting this group, inside efficiency level j's interval
        public string[,] n_name;
        public double[,] n_value;


        // Constructor method
        public I_Group(int type, OPT_MODEL the_sys, DATA data, Cplex Cplex_Model)
        {
            // Initialize model indices
            this.IG_Type = type;
            // The "i" prefix plus the type number forms the start of the IDs of CC, CPA and
            // capacity grouping objects linked to this group.
            this.InsGroupID = "i" + IG_Type.ToString();

            this.the_system = the_sys;      

            // Initialize lists
            this.CapGrouping_list = new List<CG_Group>();
            this.CC_List = new List<CC_Group>();            
            this.Offered_CP_List = new List<CPA_Group>();

            // Initialize variables            
            this.m_var = new INumVar[data.num_t_opt, data.num_eff];
            this.m_name = new string[data.num_t_opt, data.num_eff];
            this.m_value = new double[data.num_t_opt, data.num_eff];

            // Time indices run 0-based here but names use 1-based labels, so with num_t_opt = 3
            // the first name is "m(t1,i2,j1)" for IG_Type 2.
            for (int i = 0; i < data.num_t_opt; i++)
                for (int k = 0; k < data.num_eff; k++)
                {
                    this.m_name[i, k] = "m(t" + (i + 1).ToString() + ",i" + IG_Type.ToString() + ",j" + (k + 1).ToString() + ")";
                    // Each m entry is a 0/1 variable, unlike every other variable in these
                    // classes, which are continuous with a lower bound of zero.
                    this.m_var[i, k] = Cplex_Model.BoolVar(m_name[i, k]);
                    // When a methodology object exists, every variable is appended to its vars
                    // array in creation order, and vars_iter is the next free slot. The array must
                    // have room for every variable built across all groups.
                    if (the_system.the_opt_methodology != null)
                    {
                        the_system.the_opt_methodology.vars[the_system.the_opt_methodology.vars_iter] = m_var[i, k];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }


                 

            this.n_var = new INumVar[data.num_t_opt, data.num_eff];
            this.n_name = new string[data.num_t_opt, data.num_eff];
            this.n_value = new double[data.num_t_opt, data.num_eff];

            for (int m = 0; m < data.num_t_opt; m++)
                for (int r = 0; r < data.num_eff; r++)
                {
                    this.n_name[m, r] = "n(t" + (m + 1).ToString() + ",i" + IG_Type.ToString() + ",j" + (r + 1).ToString() + ")";
                    // Continuous, bounded below by zero and with no effective upper bound, so any
                    // limit has to come from constraints.
                    this.n_var[m, r] = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, n_name[m, r]);
                    if (the_system.the_opt_methodology != null)
                    {
                        the_system.the_opt_methodology.vars[the_system.the_opt_methodology.vars_iter] = n_var[m, r];
                        the_system.the_opt_methodology.vars_iter++;
                    }
                }

        }
    }
}
