/*
 * Moves capacity from one capacity grouping to another in a period for an allocation. The
 * constructor appends it to the source's outgoing and the target's incoming lists, so both
 * groupings must be non-null.
 */
using ILOG.Concert;

namespace EvdeBakim
{
	class Transfer
	{
		// attributes
		public int Period;
		public double Capacity;
		public CapGrouping the_from_cg;
		public CapGrouping the_to_cg;
		public CapAlloc the_ca;
		public string ct_ID;
			
		// contructor
		public Transfer(CapGrouping from, CapGrouping to, CapAlloc ca, int time)
		{
			ct_ID = "ct/" + from._cg_ID + ">" + to._cg_ID;
			the_from_cg = from;
			the_to_cg = to;
			the_ca = ca;
			Period = time;
			the_from_cg.out_transfers_list.Add(this);
			the_to_cg.in_transfers_list.Add(this);
		}
		
	}
}
