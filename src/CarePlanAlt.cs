/*
 * Holds one care plan alternative that an institution offers a patient, with its selection flag
 * and utility figures.
 */
using ILOG.Concert;

namespace EvdeBakim
{
	class CarePlanAlt
	{
		// attributes
		public int Offered_Period;
		public int CPA_Type;
		public Institution the_ins;
		public Patient the_pat;
		public bool Selection;
		public CapReq the_cr;
		public double Temp_Utility_Gain;
		public double Unconstrained_Utility_Gain;
		public double Realized_Utility_Gain;
		public string cpa_ID;
		
		
		// contructor
		public CarePlanAlt(Institution ins, Patient new_pat, int type, int offer_time)
		{
			the_ins = ins;
			the_pat = new_pat;
			CPA_Type = type;
			Offered_Period = offer_time;
			Selection = false;
			// Either link may be null; each non-null side gets the alternative appended to its own
			// list.
			if (new_pat != null)
			{
				new_pat.Alt_CP_List.Add(this);
			}
			if (ins != null)
			{
				ins.Offered_CP_List.Add(this);
			}
			// When a patient is given, building the ID also needs a non-null institution.
			if (new_pat != null)
			{
				cpa_ID = new_pat.Agent_ID + "/" + ins.Agent_ID + ".c" + CPA_Type; 
			}
		}
	}
}
