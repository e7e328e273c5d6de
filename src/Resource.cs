/*
 * Holds a resource agent of one group type with a fixed available capacity, a lead time and
 * per-period arrays sized by the horizon.
 */
using System.Collections.Generic;
using ILOG.Concert;

namespace EvdeBakim
{
	class Resource
	{
		// attributes
		public string Agent_ID;
		public int RG_Type, Lead_Time;
		public double Available_Res_Capacity;
		public SIMSYSTEM the_system;
		public List<ContractedCap> CC_List;
		public double[] Contracted_Res_Capacity_t;
		public double[] Res_Res_Utility_Coefficient_t;
		
		// contructor
		public Resource(int ID, int type, double cap, int LT, int horizon, SIMSYSTEM the_sys)
		{
			Agent_ID = "r" + type + "." + ID;
			RG_Type = type;
			Available_Res_Capacity = cap;
			Lead_Time = LT;
			the_system = the_sys;
			CC_List = new List<ContractedCap>();
			// Indexed by period minus one. ContractedCap adds and subtracts amounts here, and the
			// gap to Available_Res_Capacity is what remains to contract.
			Contracted_Res_Capacity_t = new double [horizon];
			Res_Res_Utility_Coefficient_t = new double [horizon];
		}
		
	}
}
