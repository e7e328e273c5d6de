/*
 * Holds one patient agent of a group type and entry period; ID 7, type 2, period 3 gives p2.7.t3.
 * Alternatives are appended by CarePlanAlt's constructor.
 */
using System.Collections.Generic;
using ILOG.Concert;

namespace EvdeBakim
{
	class Patient
	{
		// attributes
		public int PG_Type, Entry_Period;
		public List<CarePlanAlt> Alt_CP_List ;
		public CarePlanAlt selected_cpa;
		public string Agent_ID;
		public SIMSYSTEM the_system;
		
		
		// contructor
		public Patient(int ID, int type, int period, SIMSYSTEM the_sys) // the_sys = the_system
		{
			Agent_ID = "p" + type + "." + ID + ".t" + period;
			PG_Type = type;
        	Entry_Period = period;
			the_system = the_sys;
			Alt_CP_List = new List<CarePlanAlt>();
		}
	}
}
