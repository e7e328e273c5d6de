/*
 * Records one care plan alternative's capacity need in a capacity grouping for a period;
 * constructing it links the alternative back to it and appends it to the grouping's requirement
 * list.
 */
using ILOG.Concert;

namespace EvdeBakim
{
	class CapReq
	{
		// attributes
		public int Period;
		public CapGrouping the_cg;
		public CarePlanAlt the_cpa;
		public CapAlloc the_ca;
		public double standard_cr;
		public string crID;
			
		// contructor
		public CapReq(CapGrouping group, CarePlanAlt cp, int time)
		{
			the_cg = group;
			the_cpa = cp;
			Period = time;
			cp.the_cr = this;
			group.CR_List.Add(this);
			// Building the ID needs the alternative's patient and institution to be set.
			crID = "cr/" + cp.the_pat.Agent_ID + "/" + cp.the_ins.Agent_ID + ".c" + cp.CPA_Type + "/g" + group.CG_Type;
		}
		
	}
}
