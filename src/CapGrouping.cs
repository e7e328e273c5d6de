using System;
using System.Collections.Generic;
using System.Linq;
using ILOG.Concert;

namespace EvdeBakim
{
	/// <summary>
	/// The capacity of one institution for one care plan type and resource group in one period. It
	/// holds contracts, requests, allocations and transfers.
	/// </summary>
	class CapGrouping
	{
		// attributes
		public int CPA_Type, CG_Level, CG_Type, Period;
		public Institution the_ins;
		public List<ContractedCap> CC_List;
		public List<CapReq> CR_List;
		public List<CapAlloc> CA_list;
		public List<Transfer> in_transfers_list;
		public List<Transfer> out_transfers_list;
		public string _cg_ID;
		public double _Total_Cap;
		public double _Utilized_Cap;
			
		// auxiliary attributes for dealing with institutions' size changes
		public double Hiring;
		public double Firing;
		public double initial_h_f;
		public double after_buffer_h_f;
		public double corrected_h_f;
		public CapGrouping _Next_Periods_CG;
		public CapGrouping _Former_Periods_CG;
		
		// unit utility value calculation attributes:
		public double Preliminary_Unit_Patient_Utility;
		public double _Utility_Value_for_Pat;
		public double _Utility_Value_for_Ins;
		
		// function
		public void FIRE_CAPACITY(DATA data, SIMSYSTEM Sim_Model, Random random_number, double excess_qty, string message)
		{
			int anomaly = 0; // to give detect the system breaks in the output
			
			excess_qty = Sim_Model.ro(excess_qty);
			
			// This is the 0-based index of the period that is std_LT_rg after Period, the first
			// one the cut can reach.
			int the_iteration = Period - 1 + data.std_LT_rg;
			int curr_period = Period;		// to be used for lambda function below
			
			// Each round rebuilds the candidate list, because contracts that are wholly cut are
			// removed in the loop below.
			while (excess_qty > data.epsilon)
			{
			// prepare LIST of available ifade's to be fired; ifadeler zaten shuffled geliyor; ContractedCaps come from the institution level							
				List<ContractedCap> ifadeler = new List<ContractedCap>();
				
				CapGrouping cg = the_ins.CapGrouping_array[the_iteration, CPA_Type-1, CG_Type-1, 0];
				
				foreach (ContractedCap x in cg.CC_List)
				{
					if (x.Capacity > data.epsilon)
					{
						ifadeler.Add(x);
					}
				}
				
				if (ifadeler.Count() == 0)	// nothing more to be fired
				{
					break;
				}
				
				// create the shuffled order of available ifadeler
				List<ContractedCap> ifadeler_randomized = new List<ContractedCap>();
				ifadeler_randomized = Sim_Model.Shuffle_ContractedCap_List(random_number, ifadeler, ifadeler_randomized);
				
				// go over all the possible cc's to be fired
				foreach (ContractedCap x in ifadeler_randomized)
				{
					List<ContractedCap> other_future_ifadeler = new List<ContractedCap>();
					
					// A partial cut reduces this contract and all its later periods by excess_qty,
					// and then the work is done.
					if (x.Capacity > excess_qty)	//the_ls to be fired is smaller compared to the existing contract
					{
						
						other_future_ifadeler = x.the_res.CC_List.FindAll( delegate(ContractedCap a){ return ((a.Period >= curr_period + data.std_LT_rg) && (a.the_ins == x.the_ins) && (a.CPA_Type == x.CPA_Type)); } );
						
						// update the capacity in 
						foreach (ContractedCap xx in other_future_ifadeler)
						{
							xx.Change_Capacity_and_Make_Arrangements(-1 * excess_qty, data, Sim_Model, message);
						}
						excess_qty = 0;
						break;	// out of this loop for determination of max lb_flow
					}	//end of if between ls_flow and 
					else	// the_ls to be fired larger than this cc's capacity
					{
						double ls_flow = Sim_Model.ro(x.Capacity);
						other_future_ifadeler = x.the_res.CC_List.FindAll( delegate(ContractedCap a){ return ((a.Period >= curr_period + data.std_LT_rg) && (a.the_ins == x.the_ins) && (a.CPA_Type == x.CPA_Type)); } );
						
						// A complete chain has one contract for every period from the lead time to
						// num_t_sim. A shorter chain is only counted as an anomaly.
						if(System.Linq.Enumerable.Count(other_future_ifadeler) != (data.num_t_sim - data.std_LT_rg - (Period - 1)))
						{
							anomaly ++;
						}
						
						// update the capacity in 
						foreach (ContractedCap xx in other_future_ifadeler)
						{
							xx.Change_Capacity_and_Make_Arrangements(-1 * ls_flow, data, Sim_Model, message);
						}
						
						// The search is run again after the cut so that the same chain, now at
						// zero capacity, is removed.
						List<ContractedCap> emptied_ifadeler = x.the_res.CC_List.FindAll( delegate(ContractedCap a){ return ((a.Period >= curr_period + data.std_LT_rg) && (a.the_ins == x.the_ins) && (a.CPA_Type == x.CPA_Type)); } );
						
						// to remove the entire ifade from the relevant Ins, HCp and Res objects as well as the lb_allocations
						foreach (ContractedCap xx in emptied_ifadeler)
						{
							xx.Remove_and_Dispose();
						}
						// update the remaining quantity to be fired
						excess_qty = Sim_Model.ro(excess_qty - ls_flow);
					}	// end of else between ls_flow and 
				}	// end of foreach across other_pc_ifadeler
			}
			
		}	// END OF FIRE_CAPACITY
		
		// function for hiring
		public void HIRE_CAPACITY(DATA data, SIMSYSTEM Sim_Model, Random random_number, double shortage_qty, string message)
		{
			double initial_shortage = Sim_Model.ro(shortage_qty);
			shortage_qty = Sim_Model.ro(shortage_qty);
			int the_iteration = Period - 1 + data.std_LT_rg;
			int the_period = Period + data.std_LT_rg;
			
			while (shortage_qty > data.epsilon)
			{
				// prepare LIST of available ifade's to be hired; ifadeler zaten shuffled geliyor; ContractedCaps come from the institution level							
				List<ContractedCap> ifadeler = new List<ContractedCap>();
				
				CapGrouping current_cg = the_ins.CapGrouping_array[the_iteration, CPA_Type-1, CG_Type-1, 0];
				
				foreach (ContractedCap x in current_cg.CC_List)
				{
					// Only contracts whose resource still has free capacity at the target index
					// can grow.
					if ((x.the_res.Available_Res_Capacity - x.the_res.Contracted_Res_Capacity_t[the_iteration]) > data.epsilon)
					{
						ifadeler.Add(x);
					}
				}
				
				// create the shuffled order of available ifadeler
				List<ContractedCap> ifadeler_randomized = new List<ContractedCap>();
				ifadeler_randomized = Sim_Model.Shuffle_ContractedCap_List(random_number, ifadeler, ifadeler_randomized);
				
				// go over all the possible cc's to be hired
				foreach (ContractedCap already_cc in ifadeler_randomized)
				{
					double added_amount_in_ifade = Sim_Model.ro(already_cc.the_res.Available_Res_Capacity - already_cc.the_res.Contracted_Res_Capacity_t[the_iteration]);
					if (added_amount_in_ifade < shortage_qty)
					{
						// Growth is applied to this resource's contract in every later period, so
						// the rest of the chain keeps the same capacity.
						for (int i = the_iteration; i < data.num_t_sim; i++)
						{
							List<ContractedCap> cc_list_d = already_cc.the_ins.CapGrouping_array[i, already_cc.CPA_Type - 1, already_cc.the_res.RG_Type - 1, 0].CC_List;
							ContractedCap a = cc_list_d.Find(x => x.the_res == already_cc.the_res);
							
							a.Change_Capacity_and_Make_Arrangements(added_amount_in_ifade, data, Sim_Model, message);
						}
						
						shortage_qty = Sim_Model.ro(shortage_qty - added_amount_in_ifade);
					}
					else
					{
						for (int i = the_iteration; i < data.num_t_sim; i++)
						{
							List<ContractedCap> cc_list_d = already_cc.the_ins.CapGrouping_array[i, already_cc.CPA_Type - 1, already_cc.the_res.RG_Type - 1, 0].CC_List;
							ContractedCap a = cc_list_d.Find(x => x.the_res == already_cc.the_res);
							
							a.Change_Capacity_and_Make_Arrangements(shortage_qty, data, Sim_Model, message);
						}
						shortage_qty = 0;
						break;
					}
				}
				
				
				if (shortage_qty < data.epsilon)
				{
					break;	// out of while shortage_qty -> we are done with adding the capacity
				}
			
			// if the demand is still exremely high even if we hired all the available resources, then move to this loop to hire new resources		
				List<Resource> list_of_capable_new_resource_cannidates = new List<Resource>();
				
				// New contracts are made only with resources whose group equals CG_Type.
				foreach (Resource x in Sim_Model.Res_List.FindAll( delegate(Resource a){ return (a.RG_Type == CG_Type); } ))
				{
					if ((x.Available_Res_Capacity - x.Contracted_Res_Capacity_t[the_iteration]) > data.epsilon)
					{
						list_of_capable_new_resource_cannidates.Add(x);
					}
				}
				
				List<Resource> randomized_resources = new List<Resource>();
				randomized_resources = Sim_Model.Shuffle_Resources(random_number, list_of_capable_new_resource_cannidates, randomized_resources);
			
				foreach (Resource y in randomized_resources)
				{
					// find the amount res resource that is still available
					double available_resource_amount = Sim_Model.ro(y.Available_Res_Capacity - y.Contracted_Res_Capacity_t[the_iteration]);
					
					if (available_resource_amount < shortage_qty)
					{	// if some capacity still remains from this new resource, hire some from it and go to next patient
						
						Institution i = the_ins;
						Resource r = y;
						CapGrouping cg = i.CapGrouping_array[the_iteration, CPA_Type-1, CG_Type-1, 0];
						
						// make the change in the instant grouping and cc's
						double added_amount = available_resource_amount;
						ContractedCap first_cc = new ContractedCap(i, r, cg, the_period);
						first_cc.Change_Capacity_and_Make_Arrangements(added_amount, data, Sim_Model, message);
						ContractedCap chained_cc = first_cc;
						
						// make the relevant changes in all the future relevant cc's						
						for (int period_iter = the_period + 1; period_iter <= data.num_t_sim; period_iter++)
						{
							CapGrouping future_cg = Sim_Model.Ins_List.Find(x => x.Agent_ID == the_ins.Agent_ID).CapGrouping_list.Find(x => ((x.Period == period_iter) && (x.CPA_Type == cg.CPA_Type) && (x.CG_Type == r.RG_Type) && (x.CG_Level == 1)));
							
							ContractedCap next_cc = new ContractedCap(i,r,future_cg, period_iter);
							next_cc.Change_Capacity_and_Make_Arrangements(added_amount, data, Sim_Model, message);
							chained_cc.Next_Periods_CC = next_cc;
							next_cc.Former_Periods_CC = chained_cc;
							chained_cc = next_cc;
						}	// end of foreach across CCs of this patient's Ins
						
						shortage_qty = Sim_Model.ro(shortage_qty - available_resource_amount);
						
						if (shortage_qty < data.epsilon)
						{
							break;	// we are done with this cc and ready to end the while loop
						}
					}	// end of if between restricted and curr_res available capacity amounts
					else
					{	// this the last resource to hire from and do all the remaining hiring from it
						// prepare the initial contract for the current period for the entire remiained amount
						Institution i = the_ins;
						Resource r = y;
						// Unlike the branch above, this grouping is looked up by Period and
						// CG_Level 1 rather than through the array.
						CapGrouping cg = Sim_Model.Ins_List.Find(x => x.Agent_ID == the_ins.Agent_ID).CapGrouping_list.Find(x =>((x.Period == the_period) && (x.CPA_Type == CPA_Type) && (x.CG_Type == y.RG_Type) && (x.CG_Level == 1)));
						
						// make the appropriate changes in the first cc periods
						double added_amount = shortage_qty;
						ContractedCap first_cc = new ContractedCap(i, r, cg, the_period);
						first_cc.Change_Capacity_and_Make_Arrangements(added_amount, data, Sim_Model, message);
						ContractedCap chained_cc = first_cc;
						
						for (int period_iter = the_period + 1; period_iter <= data.num_t_sim; period_iter++)
						{
							// make the relevant changes in all the future relevant cc's
							CapGrouping future_cg = Sim_Model.Ins_List.Find(x => x.Agent_ID == the_ins.Agent_ID).CapGrouping_list.Find(x => ((x.Period == period_iter) && (x.CPA_Type == cg.CPA_Type) && (x.CG_Type == r.RG_Type) && (x.CG_Level == 1)));
							
							ContractedCap next_cc = new ContractedCap(i, r, future_cg, period_iter);
							next_cc.Change_Capacity_and_Make_Arrangements(added_amount, data, Sim_Model, message);
							chained_cc.Next_Periods_CC = next_cc;
							next_cc.Former_Periods_CC = chained_cc;
							chained_cc = next_cc;
						}
						
						shortage_qty = 0;
						
						break;	// break from this loop since 'shortage_qty = 0', to go and check if shortage_qty < data.epsilon (for premature exit)
					}
				}	// end of foreach across randomized_resources			
				
				
				// When nothing could be hired at all, Hiring is set to 0.
				if (shortage_qty == initial_shortage && ifadeler.Count() == 0 && list_of_capable_new_resource_cannidates.Count() == 0)	//exit! when nothing can be hired due to conditions
				{
					this.Hiring = 0;
					Console.WriteLine("                         - No capacity to hire for " + this._cg_ID + " equal to " + shortage_qty);
					break;
				}
				if (shortage_qty > data.epsilon && ifadeler.Count() == 0 && list_of_capable_new_resource_cannidates.Count() == 0)	//exit! when nothing can be hired due to conditions
				{
					// revise the firing in this instantcg
					// attribute this new addition to firing to cover for the shortage_qty that could not be covered by either additional capacity or new purchases
					Hiring = Hiring - shortage_qty;
					
					Console.WriteLine("                         - Shortage cannot be fulfilled for " + this._cg_ID + " equal to " + shortage_qty);
					break;
				}
				else	// we are done with hiring the entire shortage_qty, so going out of the main while loop
					if (shortage_qty < data.epsilon)
				{
					break;
				}
				
			}	// end of while across shortin_qty
		}
		
		
		// contructor
		public CapGrouping(DATA data, Institution ins, int cpa, int level, int rg, int time)
		{
			the_ins = ins;
			CPA_Type = cpa;
			CG_Level = level;
			CG_Type = rg;
			Period = time;
			
			// make the initial hiring and firing defined in the CPA_c level to be zero
			Hiring = 0;
			Firing = 0;
			
			// Lists are created only when ins is given; a null-ins grouping has null lists.
			if (ins != null)
			{
				_cg_ID = "g/" + ins.Agent_ID + ".c" + cpa + ".r" +rg + "/t" + time;
				ins.CapGrouping_list.Add(this);
				CR_List = new List<CapReq>();
				CC_List = new List<ContractedCap>();
				CA_list = new List<CapAlloc>();
				in_transfers_list = new List<Transfer>();
				out_transfers_list = new List<Transfer>();
			}
			
		}
	}
}
