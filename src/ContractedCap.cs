/*
 * Represents a resource's capacity contracted to an institution in one period, and keeps three
 * totals in step: its own Capacity, the group's _Total_Cap and the resource's per-period
 * contracted amount. The constructor adds it to the institution, group and resource lists, and
 * Remove_and_Dispose takes it out of all three. Next_Periods_CC and Former_Periods_CC chain the
 * same contract across periods.
 */
using System.Collections.Generic;
using ILOG.Concert;

namespace EvdeBakim
{
	class ContractedCap
	{
		// attributes
		public Institution the_ins;
		public Resource the_res;
		public int Period;
		public CapGrouping the_instant_group;
		public int CPA_Type;
		public double Capacity;
		public string cc_ID;
		public ContractedCap Next_Periods_CC;
		public ContractedCap Former_Periods_CC;
		
		public void Change_Capacity_and_Make_Arrangements(double capacity_change, DATA data, SIMSYSTEM Sim_Model, string message)
		{
			int anomaly =0;
			
			if (capacity_change < (-1 * data.epsilon) && (-1*capacity_change - Capacity) > data.epsilon)
			{
				anomaly ++;
			}
			this.Capacity = Sim_Model.ro(this.Capacity + capacity_change);
			
			if (capacity_change < (-1 * data.epsilon) && (-1 * capacity_change - the_instant_group._Total_Cap) > data.epsilon)
			{
				anomaly ++;
			}
			the_instant_group._Total_Cap = Sim_Model.ro(the_instant_group._Total_Cap + capacity_change);
			
			if ((capacity_change > data.epsilon) && (capacity_change - (the_res.Available_Res_Capacity - the_res.Contracted_Res_Capacity_t[Period-1]) > data.epsilon))
			{
				anomaly ++;
			}
			
			// Period is 1-based, so period 3 writes index 2 of the resource's array; each new
			// value is rounded by Sim_Model.ro.
			the_res.Contracted_Res_Capacity_t[Period-1] = Sim_Model.ro(the_res.Contracted_Res_Capacity_t[Period-1] + capacity_change);
			
		}
		
		public void Remove_and_Dispose()
		{
			the_ins.CC_List.Remove(this);
			the_instant_group.CC_List.Remove(this);
			the_res.CC_List.Remove(this); 
		}
		
		
		// contructor
		public ContractedCap(Institution ins, Resource res, CapGrouping instantgroup, int time)
		{
			the_ins = ins;
			the_res = res;
			Period = time;
			the_instant_group = instantgroup;
			// Without a group, CPA_Type stays 0; without an institution, no ID is built and no
			// list gets the contract.
			if (instantgroup != null)
			{
				CPA_Type = instantgroup.CPA_Type;
			}
			if (ins != null)
			{
				cc_ID = ins.Agent_ID + "-" + res.Agent_ID + ".c" + CPA_Type + ".t" + time;
				the_ins.CC_List.Add(this);
				the_instant_group.CC_List.Add(this);
				the_res.CC_List.Add(this);
			}
		}
	}
}
