/*
 * Runs a central optimization model and then a grid of models over iterations k and phases m. Each
 * model is built, constrained, solved, recorded and reported in a fixed order, and a
 * semicolon-separated summary of objective value, gap, solution time and delta is written after
 * each solve. The framework models reach earlier solved models through Opt_Framework_Array when
 * adding previous-objective constraints, so the array must be filled in k-then-m order.
 */
using System;
using System.IO;
using ILOG.Concert;
using ILOG.CPLEX;

namespace EvdeBakim
{
	class OPTIMIZATION
	{
		/// <summary>
		/// These are the current iteration and phase. The framework loops run on these fields
		/// themselves, so after the loops they hold max_k+1 and num_m+1.
		/// </summary>
		private int k, m;
		public OPT_MODEL Central_Opt_Model;
		public OPT_MODEL [,] Opt_Framework_Array;
		/// <summary>
		/// Per-iteration delta values, indexed [k-1, m-1]; every phase of an iteration shares one
		/// value.
		/// </summary>
		private double [,] delta;
		public INumVar [] vars, prev_vars;
		public double [] prev_values;
		public int vars_iter;
		
		public OPTIMIZATION(DATA data)
		{
			// k and m are still 0 here, so the central model is created with iteration and phase
			// 0.
			this.Central_Opt_Model = new OPT_MODEL(k,m,this,data);
			this.Opt_Framework_Array = new OPT_MODEL[data.max_k, data.num_m] ;
		}
		
		// STEP 7: Perform Central Optimization
		
		public void Central_Optimization(int problem_ID, DATA data, SIMULATION Simulation)
		{
			String problem_type = "Central_Opt";
						
			k = 0;
			m = 0;
			
			// Objects and variables must exist before constraints and the objective are added, and
			// the model is exported before it is solved.
			Central_Opt_Model.Create_Objects_and_Variables(data);
			Central_Opt_Model.Add_System_Constraints(data, Simulation);
			Central_Opt_Model.AddConstraint_Initial_CCs(data, Simulation);
			
			Central_Opt_Model.Add_Central_Objective_Function(data);
			Central_Opt_Model.Export_Model_to_File(data, problem_type);
			
			System.Console.WriteLine("...............................................");
			System.Console.WriteLine("CENTRAL OPTIMIZATION PROBLEM");
			System.Console.WriteLine("...............................................");
			Central_Opt_Model.Solve_Model(0,0, data, problem_type);
			Central_Opt_Model.Record_Objective_Value_and_Solutions(data);
			Central_Opt_Model.Calculate_and_Record_Statistics(data);
			
			General_Reporter(data, k, m, problem_type);
			
			Central_Opt_Model.Optimization_Reporter(data, k, m);
		}

		// STEP 8: Perform Optimization Framework		
		public void Optimization_Framework(int problem_ID, DATA data, SIMULATION Simulation)
		{
			
			String problem_type = "Opt_Framework";
			int pp_seq = data.PP_Seq;
			int ip_seq = data.IP_Seq;
			int rp_seq = data.RP_Seq;
			delta = new double[data.max_k, data.num_m];
			
			double Current_Delta_Value = data.initial_delta;
						
			// Delta falls by delta_decrement per iteration and is floored at final_delta. With
			// 1.0, 0.3 and 0.2, iterations 1 to 4 get 1.0, 0.7, 0.4 and 0.2.
			for (k = 1; k <= data.max_k; k++)
			{
				for (m =  1; m <= data.num_m; m++)
				{
					delta [k-1, m-1] = Current_Delta_Value;
				}
				Current_Delta_Value = Current_Delta_Value - data.delta_decrement;
				if (Current_Delta_Value < data.final_delta)
				{
					Current_Delta_Value = data.final_delta;
				}
			}
			
			for (k = 1; k <= data.max_k; k++)
			{
				for (m =  1; m <= data.num_m; m++)
				{
			// STEP 8.1: Create Patient Sources, Patients, CarePlanOptions, Institutions, CPAs		
					Opt_Framework_Array[k-1, m-1] = new OPT_MODEL(k,m,this,data);
				 	
					Opt_Framework_Array[k-1, m-1].Create_Objects_and_Variables(data);
					
					Opt_Framework_Array[k-1, m-1].Add_System_Constraints(data, Simulation);
					
					Opt_Framework_Array[k-1, m-1].AddConstraint_Initial_CCs(data, Simulation);
				 	
					// Takes the whole array plus delta, so models of earlier phases and iterations
					// must already be solved and recorded.
					Opt_Framework_Array[k-1, m-1].Add_Prev_Objective_Constraints(data, Opt_Framework_Array, pp_seq, ip_seq, rp_seq, delta);
					Opt_Framework_Array[k-1, m-1].Add_Objective_Function(data, pp_seq, ip_seq, rp_seq);
					Opt_Framework_Array[k-1, m-1].Export_Model_to_File(data, problem_type);
					
					System.Console.WriteLine("\n\n\n\n\n\n\n\n\n\n\n\n\n\n");
					System.Console.WriteLine("...........................");
					System.Console.WriteLine("Iteration " + k + ", Phase " + m + ", with latest delta = " + delta[k-1, m-1]);
					System.Console.WriteLine("...........................");
					
					Opt_Framework_Array[k-1, m-1].Solve_Model(k,m, data, problem_type);
					Opt_Framework_Array[k-1, m-1].Record_Objective_Value_and_Solutions(data);
					Opt_Framework_Array[k-1, m-1].Calculate_and_Record_Statistics(data);
					
					General_Reporter(data, k, m, problem_type);
					
					Opt_Framework_Array[k-1, m-1].Optimization_Reporter(data, k, m);
				}	// end of m loop
			}	// end of k loop
				// After both loops, the summary and the last model's report are written once more
				// for the final iteration and phase.
				General_Reporter(data, data.max_k, data.num_m, problem_type);
				Opt_Framework_Array[data.max_k-1, data.num_m-1].Optimization_Reporter(data, data.max_k, data.num_m);
			
		}	// end of optimization framework function
		
		
		
		public void General_Reporter(DATA data, int curr_iteration, int curr_phase, string problem_type)
		{
			// The name carries the problem ID, iteration, phase, date and hour.minute, so calls
			// for the same k and m within one minute write to one file.
			string file_5 = "Docs/Outputs/Temp_Summary_P" + data.problem_ID + "_at_k_" + curr_iteration + "_m" + curr_phase + "_" + System.DateTime.Now.ToString("d.MM.yyyy") + "_" + System.DateTime.Now.Hour+ "." + System.DateTime.Now.Minute + ".csv" ;
			
			TextWriter tw_file5 = new StreamWriter(file_5) ; // for .csv format to begin with
			
			string row;
			row = "iter;phase;obj_value;gap_value;soln_time;delta";
			tw_file5.WriteLine(row);
			
			// The central row gets no delta column.
			row = "0;0;";
			row = row + Central_Opt_Model.Objective_Value + ";";
			row = row + Central_Opt_Model.Gap_Value + ";";
			row = row + Central_Opt_Model.Soln_Time + ";";
			tw_file5.WriteLine(row) ;
			
			// Covers every phase of each iteration up to curr_iteration; models not yet built
			// appear as dashes.
			for (int i = 1; i <= curr_iteration; i++)
			{
				for (int j = 1; j <= data.num_m; j++)
				{
					row = i + ";" + j + ";";
					//whether the solution exists
					if (Opt_Framework_Array[i-1,j-1] != null)
					{
						row = row + Opt_Framework_Array[i-1,j-1].Objective_Value + ";";
						row = row + Opt_Framework_Array[i-1,j-1].Gap_Value + ";";
						row = row + Opt_Framework_Array[i-1,j-1].Soln_Time + ";";
						row = row + (delta[i-1,j-1]) + ";";
						
						tw_file5.WriteLine(row) ;
					}
					else
					{
						tw_file5.WriteLine(row + "-;-;-;");
					}
				}
			}
			tw_file5.Close();
		}
			
	}
	
	
}
