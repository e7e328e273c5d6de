using System.Collections.Generic;
using ILOG.Concert;

namespace EvdeBakim {
    /// <summary>
    /// Capacity grouping for one institution group, care plan alternative type and period. Level 1
    /// uses the cg_type as an "r" index and holds CC objects and outgoing transfers. Level 2 uses
    /// it as a "p" index and holds requirements, allocations and incoming transfers.
    /// </summary>
    class CG_Group
    {     
        public int CarePlanAlt_Type;
        public int CapGrouping_Type;
        public int CapGrouping_Level;
        public int Period;
        public double Hiring;
        public double Firing;

        public I_Group the_insgroup;
        public List<CC_Group> CC_List;
        public List<CR_Group> CR_List;
        public List<CA_Group> CA_list;
        public List<CT_Group> in_transfers_list;
        public List<CT_Group> out_transfers_list;
       

        public string capgrouping_ID;
        public double Idle_Cap;     
       
        /// <summary>
        /// Total CC capacity minus allocated CA capacity, also cached in Idle_Cap. For example, CC
        /// capacities of 8 and 4 with allocations of 5 give 7. Both lists exist only for one level
        /// each, so the list that the level does not hold counts as empty.
        /// </summary>
        public double Idle_Capacity()
        {
            double total_cap = 0.0;
            if (CC_List != null)
                foreach (CC_Group cc in CC_List)
                    total_cap = total_cap + cc.GroupCapacity;

            double util_cap = 0.0;
            if (CA_list != null)
                foreach (CA_Group ca in CA_list)
                    util_cap = util_cap + ca.GroupCapacity;
            
            Idle_Cap = total_cap - util_cap;
            return (total_cap - util_cap);
        }

        public CG_Group(DATA data, I_Group ins, int cpa_type, int cg_type, int cg_level, int time)
        {
            // Initialize indexes
            this.CarePlanAlt_Type = cpa_type;
            this.CapGrouping_Type = cg_type;
            this.CapGrouping_Level = cg_level;
            this.Period = time;

            // Initialize ID
            if (CapGrouping_Level == 1)
                capgrouping_ID = "g/" + ins.InsGroupID.ToString() + ".c" + cpa_type.ToString() + ".r" + cg_type.ToString() + "/t" + time.ToString();
            else
                capgrouping_ID = "g/" + ins.InsGroupID.ToString() + ".c" + cpa_type.ToString() + ".p" + cg_type.ToString() + "/t" + time.ToString();

            // Initialize other variables
            this.Hiring = 0.0;
            this.Firing = 0.0;

            // Initialize links
            this.the_insgroup = ins;
            ins.CapGrouping_list.Add(this);

            // Any level other than 1 or 2 leaves every list null.
            if (CapGrouping_Level == 1)
            {
                this.out_transfers_list = new List<CT_Group>();
                this.CC_List = new List<CC_Group>();
            }            
            if (CapGrouping_Level == 2)
            {
                this.in_transfers_list = new List<CT_Group>();
                this.CA_list = new List<CA_Group>();
                this.CR_List = new List<CR_Group>();
            }
        }
    }
}
