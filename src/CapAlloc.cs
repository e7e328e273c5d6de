/*
 * Links one capacity requirement to its capacity grouping, transfer and period; the constructor
 * registers itself on the requirement and in the grouping's allocation list.
 */
using ILOG.Concert;

namespace EvdeBakim
{
	class CapAlloc
	{
		// attributes
		public double Capacity;
		public int Period;
		public CapGrouping the_cg;
		public CapReq the_cr;
		public Transfer the_ct;
		public string ca_ID;
		
		// contructor
		public CapAlloc(Transfer ct, CapGrouping group, CapReq cr, int time)
		{
			ca_ID = "ca/" + cr.crID + "/t" + time;
			the_cg = group;
			the_cr = cr;
			Period = time;
			the_ct = ct;
			the_cr.the_ca = this;
			the_cg.CA_list.Add(this);
		}
		
	}
}
