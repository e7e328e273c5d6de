/*
 * Creates the capacity allocation that answers one capacity requirement inside a level-2 capacity
 * grouping, with one continuous, nonnegative CPLEX variable x. The constructor links the
 * allocation both ways: the requirement points back to it, and the grouping lists it, so
 * Idle_Capacity subtracts its GroupCapacity.
 */
using System;
using ILOG.CPLEX;
using ILOG.Concert;

namespace EvdeBakim {
    class CA_Group
    {
        public double GroupCapacity; // hours       
        public int Period;       
        public CG_Group the_capgroup;        
        public CR_Group the_capreq;       

        public string ca_ID;
        public INumVar x_var;// capacity allocated to the requirement
        public string x_name;
        public double x_value;

        // Constructor method
        public CA_Group(CG_Group group, CR_Group cr, double capacity, int time, Cplex Cplex_Model)
        {
            ca_ID = "ca." + cr.CR_GroupID;

            the_capgroup = group;
            the_capreq = cr;            
            this.GroupCapacity = capacity;
            this.Period = time;

            // Each requirement holds one allocation, so building a second allocation for the same
            // requirement replaces this back-link.
            the_capreq.the_capalloc = this;

            // CA_list is created only for level-2 groupings, so the group passed in must be level
            // 2.
            the_capgroup.CA_list.Add(this);


            // For Period 3, patient type 2, institution type 1, care plan type 4 and grouping type
            // 5, this gives x(t3,p2,i1,c4,g5).
            x_name = "x(t" + Period.ToString() + ",p" + the_capreq.the_careplanalt.the_patgroup.PG_Type.ToString() + ",i" + the_capgroup.the_insgroup.IG_Type.ToString() + ",c" + the_capreq.the_careplanalt.CPA_Type.ToString() + ",g" + the_capgroup.CapGrouping_Type.ToString() + ")";
            x_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, x_name);
            if (the_capgroup.the_insgroup.the_system.the_opt_methodology != null)
            {
                the_capgroup.the_insgroup.the_system.the_opt_methodology.vars[the_capgroup.the_insgroup.the_system.the_opt_methodology.vars_iter] = x_var;
                the_capgroup.the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
        }
    }
}
