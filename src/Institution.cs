using System.Collections.Generic;
using ILOG.Concert;

namespace EvdeBakim
{
	/// <summary>
	/// An institution that offers care plans and holds contracted capacity, grouped by period, care
	/// plan type and resource group.
	/// </summary>
	class Institution
	{
		// attributes
		public string Agent_ID;
		public int IG_Type;
		public List<ContractedCap> CC_List;
		public List<CarePlanAlt> Offered_CP_List;
		public List<CapGrouping> CapGrouping_list;
		public SIMSYSTEM the_system;
		public CapGrouping [,,,] CapGrouping_array;
		
		// contructor
		public Institution(int ID, int type, int num_period, SIMSYSTEM the_sys, DATA data)
		{
			Agent_ID = "i" + type + "." + ID;
			IG_Type = type;
			CC_List = new List<ContractedCap>();
			Offered_CP_List = new List<CarePlanAlt>();
			CapGrouping_list = new List<CapGrouping>();
			the_system = the_sys;
			// The array is indexed [period-1, cpa-1, type-1, level-1]. The type is the resource
			// group at level 1 and the patient group at level 2.
			CapGrouping_array = new CapGrouping [data.num_t_sim, data.num_c, System.Math.Max(data.num_rg, data.num_pg), 2];
		}
	}
}
