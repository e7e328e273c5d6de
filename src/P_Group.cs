/*
 * Holds a patient group of one type entering in one period, with its size and its care plan
 * alternative groups; type 2 entering at period 5 gets the ID p2.t5.
 */
using System.Collections.Generic;
using ILOG.Concert;

namespace EvdeBakim
{
	class P_Group
	{
		// attributes
		public int PG_Type, Entry_Period;
		public List<CPA_Group> Alt_CP_List ;
		public OPT_MODEL the_system;
		public string PatGroup_ID;
		public double PG_Size;
		
		// contructor
		public P_Group(int type, OPT_MODEL the_sys, int time, double size)
		{
			PG_Type = type;
        	Entry_Period = time;
			PG_Size = size;
			the_system = the_sys;
			Alt_CP_List = new List<CPA_Group>();
			
			PatGroup_ID = "p" + PG_Type + ".t" + Entry_Period;		
		}
	}
}
