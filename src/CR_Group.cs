using ILOG.CPLEX;
using ILOG.Concert;

namespace EvdeBakim {
    /// <summary>
    /// Capacity requirement that links one capacity grouping to one care plan alternative. It has
    /// no solver variables.
    /// </summary>
    class CR_Group
    {
        public int Period; // We need to plan capacity for the chosen patient at or after this period
        public CG_Group the_capgrouping;
        public CPA_Group the_careplanalt;
        public CA_Group the_capalloc;
        public double standard_cr;

        public string CR_GroupID;
     

        // Constructor method
        public CR_Group(CG_Group group, CPA_Group cp, double capacity, int time)
        {
            the_capgrouping = group;
            the_careplanalt = cp;
            this.standard_cr = capacity;
            this.Period = time;

            // Overwrites any requirement already attached to this alternative, so each alternative
            // keeps only the last one built for it.
            cp.the_capreq = this;

            // Concatenated without a separator, for example "cr." + grouping ID + alternative ID.
            CR_GroupID = "cr." + the_capgrouping.capgrouping_ID + the_careplanalt.CPAGroup_ID;
        }
    }
}
