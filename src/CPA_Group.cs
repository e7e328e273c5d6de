using System;
using ILOG.CPLEX;
using ILOG.Concert;

namespace EvdeBakim {
    /// <summary>
    /// One care plan alternative, offered to one institution group for one patient group at one
    /// period. It adds itself to both parents' lists.
    /// </summary>
    class CPA_Group
    {        
        public int Offered_Period;
        public int CPA_Type;
        public I_Group the_insgroup;
        public P_Group the_patgroup;
        public CR_Group the_capreq;


        public string CPAGroup_ID;
        public INumVar y_var;// share of the patient group that selects this alternative
        public string y_name;
        public double y_value;


        // Constructor method
        public CPA_Group(I_Group ins, P_Group new_pat, int type, int offer_time, DATA data, Cplex Cplex_Model)
        {
            this.the_insgroup = ins;
            this.the_patgroup = new_pat;
            this.CPA_Type = type;
            this.Offered_Period = offer_time;

            new_pat.Alt_CP_List.Add(this);
            ins.Offered_CP_List.Add(this);


            CPAGroup_ID = the_patgroup.PatGroup_ID + "-" + the_insgroup.InsGroupID + ".c" + CPA_Type;

            y_name = "y(t" + Offered_Period.ToString() + ",p" + the_patgroup.PG_Type.ToString() + ",i" + the_insgroup.IG_Type.ToString() + ",c" + CPA_Type.ToString() + ")";
            // y_var is created as a continuous variable with no upper bound.
            y_var = Cplex_Model.NumVar(0.0, Double.MaxValue, NumVarType.Float, y_name);
            // The methodology is reached through the institution group, so the_insgroup.the_system
            // must be set.
            if (the_insgroup.the_system.the_opt_methodology != null)
            {
                the_insgroup.the_system.the_opt_methodology.vars[the_insgroup.the_system.the_opt_methodology.vars_iter] = y_var;
                the_insgroup.the_system.the_opt_methodology.vars_iter++;
            }
        }
    }
}
