/*
 * Builds one capacity transfer for one period, from a level-1 capacity grouping to a level-2
 * grouping, with four continuous, nonnegative CPLEX variables u, e, f and d. The constructor adds
 * the transfer to the source's out_transfers_list and to the target's in_transfers_list. It then
 * stores the variables in the methodology's vars in the order u, e, f, d, advancing vars_iter
 * after each one.
 */
using System;
using System.Linq;
using ILOG.CPLEX;
using ILOG.Concert;

namespace EvdeBakim {
    class CT_Group
    {
        public int Period;
        public double GroupCapacity; // hours  
        public CG_Group the_from_group;
        public CG_Group the_to_group;

        public string CTGroup_ID;

        public INumVar u_var;// capacity transferred from the level-1 to the level-2 grouping
        public string u_name;
        public double u_value;
        
        public INumVar e_var;
        public string e_name;
        public double e_value;

        public INumVar f_var;
        public string f_name;
        public double f_value;   
            
        public INumVar d_var;
        public string d_name;
        public double d_value;

        // Constructor method       
        public CT_Group(CG_Group from, CG_Group to, double capacity, int time, Cplex Cplex_Model)
        {
            // The ID keeps the full IDs of both groupings, including level letter and period, for
            // example ct.g/i1.c2.r3/t4-g/i1.c2.p5/t4. It therefore separates transfers whose
            // variable names match.
            CTGroup_ID = "ct." + from.capgrouping_ID + "-" + to.capgrouping_ID;
            this.the_from_group = from;
            this.the_to_group = to;
            this.GroupCapacity = capacity;
            this.Period = time;


            // out_transfers_list exists only on level-1 groupings and in_transfers_list only on
            // level-2 ones. So from must be level 1 and to must be level 2, or these Add calls
            // reach a null list.
            the_from_group.out_transfers_list.Add(this);
            the_to_group.in_transfers_list.Add(this);


            // The institution and care plan indices are taken from the source grouping only, and
            // the two "g" parts are source then target. Two transfers whose groupings share types
            // but differ in period or level get the same name.
            u_name = "u(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            u_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, u_name);
            // The vars slot is reached through the source grouping's institution group, so
            // from.the_insgroup.the_system must be set.
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            {
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = u_var;
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }


            // For period 2, institution type 1, care plan type 3, source grouping 4 and target
            // grouping 5, this gives e(t2,i1,c3,g4,g5).
            e_name = "e(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            e_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, e_name);
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            {
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = e_var;
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }

            // This name has two g indices, so it differs from the four-index f names that CC_Group
            // builds for fired capacity.
            f_name = "f(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            f_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, f_name);
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            {
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = f_var;
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }

             
            d_name = "d(t" + Period.ToString() + ",i" + the_from_group.the_insgroup.IG_Type.ToString() + ",c" + the_from_group.CarePlanAlt_Type.ToString() + ",g" + the_from_group.CapGrouping_Type.ToString() + ",g" + the_to_group.CapGrouping_Type.ToString() + ")";
            d_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, d_name);
            if (the_from_group.the_insgroup.the_system.the_opt_methodology != null)
            {
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars[the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter] = d_var;
                // With this last store, vars_iter has moved four places for this transfer.
                the_from_group.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
            
        }
    }
}
