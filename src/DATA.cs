/*
 * Loads one scenario's parameters from a fixed-layout text file into public fields, then computes
 * per-unit utilities for patients, institutions and resources from those fields. The constructor
 * reads the file strictly line by line in a set order and skips header and separator lines by
 * count, so the file layout and this code must change together. The three
 * Calculate_*_Unit_Cap_Flow_Utility methods each add two pairwise mismatch utilities to one
 * coverage or incentive term, which is chosen by care level, algorithm type and period.
 * Normalize_Unit_Utilities divides such a sum by a per-actor maximum. Calculate_Competition_Level
 * returns a row index below num_comp, the same range as the comp_level index that the utility
 * methods use.
 */
using System;
using System.Linq;
using System.IO;

namespace EvdeBakim
{
    /// <summary>
    /// Every field is public and is set once by the constructor. The methods only read fields, so
    /// an instance is usable only after construction finishes; any parse failure throws out of the
    /// constructor.
    /// </summary>
    class DATA
    {
        /// <summary>
        /// Taken from the second token of the file's first line. The first token is a label and is
        /// ignored.
        /// </summary>
        public int problem_ID;
        
        /// <summary>
        /// Read from the fourth line of the file, after a header line and a horizon line that are
        /// read and discarded.
        /// </summary>
        public int num_periods;
        public double divider;
        /// <summary>
        /// Stored as raw text. The utility methods compare these values case-sensitively against
        /// exactly "LOW", "MOD" and "HIGH", and any other text adds no coverage or incentive term
        /// for periods before the switch period.
        /// </summary>
        public string Initial_Level_Coverage_Hospital_Care_Patients, Initial_Level_Incentive_Hospital_Care_Resources, Initial_Level_Incentive_Hospital_Care_Institutions;
        public string Initial_Level_Coverage_Home_Care_Patients, Initial_Level_Incentive_Home_Care_Resources, Initial_Level_Incentive_Home_Care_Institutions;

        //Sim Time, Opt Time, Impact Level below
        public int SimTime_Coverage_Hospital_Care_Patients, OptTime_Coverage_Hospital_Care_Patients;
        /// <summary>
        /// Applies from the switch period onward. It uses the same exact LOW/MOD/HIGH matching as
        /// the initial level, so unmatched text adds nothing from the switch period on.
        /// </summary>
        public string Impact_Level_Coverage_Hospital_Care_Patients;
        public int SimTime_Incentive_Hospital_Care_Resources, OptTime_Incentive_Hospital_Care_Resources;
        public string Impact_Level_Incentive_Hospital_Care_Resources;
        public int SimTime_Incentive_Hospital_Care_Institutions, OptTime_Incentive_Hospital_Care_Institutions;
        public string Impact_Level_Incentive_Hospital_Care_Institutions;

        /// <summary>
        /// In each SimTime/OptTime pair, the utility methods use the SimTime value as the switch
        /// period when alg_type is "Sim" and the OptTime value when it is "Opt".
        /// </summary>
        public int SimTime_Coverage_Home_Care_Patients, OptTime_Coverage_Home_Care_Patients;
        public string Impact_Level_Coverage_Home_Care_Patients;
        public int SimTime_Incentive_Home_Care_Resources, OptTime_Incentive_Home_Care_Resources;
        public string Impact_Level_Incentive_Home_Care_Resources;
        public int SimTime_Incentive_Home_Care_Institutions, OptTime_Incentive_Home_Care_Institutions;
        public string Impact_Level_Incentive_Home_Care_Institutions;

        public int SimTime_Change_Resource_Supply, OptTime_Change_Resource_Supply;
        /// <summary>
        /// Unlike the other impact levels, this is parsed with double.Parse, so its line must hold
        /// a number rather than a LOW/MOD/HIGH label.
        /// </summary>
        public double Impact_Level_Change_Resource_Supply;

        /// <summary>
        /// Sets the length of num_pg_agents_p, the row count of both patient mismatch matrices, and
        /// how many per-group lines the constructor reads.
        /// </summary>
        public int num_pg;
        /// <summary>
        /// Read near the end of the file, in the time-period section, after the maximum utilities.
        /// </summary>
        public int num_t_sim;
        /// <summary>
        /// Holds one count per patient group, in the order of the num_pg lines that follow the
        /// group-count header.
        /// </summary>
        public int[] num_pg_agents_p;
        /// <summary>
        /// Each total is read from its own line exactly as given. The constructor does not compare
        /// it with the sum of the per-group counts.
        /// </summary>
        public int tot_p_agents, tot_i_agents, tot_r_agents;

        /// <summary>
        /// Sets how many care-level lines are read into std_cr_c. The utility methods only act on
        /// c_iter 0, which uses the hospital-care fields, and c_iter 1, which uses the home-care
        /// fields.
        /// </summary>
        public int num_c;
        public double std_buffer_ratio;

        public int num_ig;
        public int[] num_ig_agents_i;
        /// <summary>
        /// Has num_c entries, one per care-level line, each taken from that line's second token.
        /// </summary>
        public double[] std_cr_c;

        /// <summary>
        /// Sets the column count of U_p_r_mismatch_pg_rg and the row count of U_r_i_mismatch_rg_ig,
        /// and how many per-group resource lines are read.
        /// </summary>
        public int num_rg;
        public int[] num_rg_agents_r;
        public double std_cap_rg;
        /// <summary>
        /// Parsed with int.Parse, so its line must hold a whole number; a value such as 2.5 throws
        /// a FormatException.
        /// </summary>
        public int std_LT_rg;

        //Capacity Requirement and Resource Completion Efficiency Functions
        public int num_eff, num_comp;
        /// <summary>
        /// Has num_eff rows and three columns, one row per input line, with columns filled from
        /// tokens 1 to 3. Calculate_Efficiency_Gain_Level compares a ratio against column 1 only.
        /// </summary>
        public double[,] Cap_Req_Coeff_Fn_j;
        /// <summary>
        /// Has num_comp rows and three columns. num_comp also sets the length of every Up, Ui and
        /// Ur array, and Calculate_Competition_Level compares against column 1.
        /// </summary>
        public double[,] Res_Comp_Fn_l;

        //Mismatch Utilities
        public double[,] U_p_r_mismatch_pg_rg;
        /// <summary>
        /// Together with U_p_r_mismatch_pg_rg above, these tables are indexed by group:
        /// patient-resource is [num_pg, num_rg], patient-institution is [num_pg, num_ig], and
        /// resource-institution is [num_rg, num_ig]. Each utility method adds the two tables that
        /// involve its own actor.
        /// </summary>
        public double[,] U_p_i_mismatch_pg_ig;
        public double[,] U_r_i_mismatch_rg_ig;

        //Intervention Impact Levels - Coverage and Incentive Utilities
        public double[] Up_high_hospital_coverage_l, Up_mod_hospital_coverage_l, Up_low_hospital_coverage_l;
        /// <summary>
        /// Each array has num_comp entries indexed by competition level. The high, mod or low
        /// variant is chosen by matching the initial or impact level text.
        /// </summary>
        public double[] Up_high_homecare_coverage_l, Up_mod_homecare_coverage_l, Up_low_homecare_coverage_l;

        /// <summary>
        /// Used by Calculate_Institutions_Unit_Cap_Flow_Utility. In the input file these rows come
        /// after the Ur rows, although the fields are declared first here.
        /// </summary>
        public double[] Ui_high_hospital_incentive_l, Ui_mod_hospital_incentive_l, Ui_low_hospital_incentive_l;
        public double[] Ui_high_homecare_incentive_l, Ui_mod_homecare_incentive_l, Ui_low_homecare_incentive_l;

        /// <summary>
        /// Used by Calculate_Resources_Unit_Cap_Flow_Utility, and read from the file before the
        /// institution rows.
        /// </summary>
        public double[] Ur_high_hospital_incentive_l, Ur_mod_hospital_incentive_l, Ur_low_hospital_incentive_l;
        public double[] Ur_high_homecare_incentive_l, Ur_mod_homecare_incentive_l, Ur_low_homecare_incentive_l;

        /// <summary>
        /// Divisors in Normalize_Unit_Utilities, read in the order patient, institution, resource.
        /// A zero here makes that division produce infinity or NaN instead of throwing.
        /// </summary>
        public double max_p_utility, max_i_utility, max_r_utility;

        //Decision Framework Attributes
        public int PP_Seq, IP_Seq, RP_Seq;

        /// <summary>
        /// Each value is read from its own line in the decision-framework section, in the order
        /// num_t_opt, the three delta values, max_k, num_m and epsilon.
        /// </summary>
        public int num_t_opt, max_k, num_m; 
        public double initial_delta, final_delta, delta_decrement;
        public double epsilon;

        public int Central_Opt_Soln_Time, Opt_Framework_Initial_Soln_Time, Opt_Framework_Regular_Soln_Time;

        //Big M Values
        public double Big_M1, Big_M2, Big_M3;

        /// <summary>
        /// A relative path, so the input file is resolved against the process's current working
        /// directory, not the executable's folder.
        /// </summary>
        string file_path;
        /// <summary>
        /// Split characters are space and tab. Split keeps empty entries, so two blanks in a row
        /// produce an empty token, and int.Parse or double.Parse throw if that token falls in a
        /// value position.
        /// </summary>
        char[] blanks = { ' ', '\t' };

        /// <summary>
        /// Opens Docs/Inputs/P&lt;problem_num&gt;_data.txt; for example, problem_num 3 gives
        /// Docs/Inputs/P3_data.txt. Every data line must be a one-token label followed by values
        /// separated by single blanks, and only tokens from index 1 on are read. Header and
        /// separator lines are consumed by bare ReadLine calls, so adding or removing a line in the
        /// file shifts every later read. If the file runs out early, ReadLine returns null and the
        /// next Trim throws. Numbers are parsed with the current culture, so the decimal separator
        /// must match it.
        /// </summary>
        public DATA(int problem_num)
        {
            file_path = "Docs/Inputs/";

            TextReader sr = new StreamReader(file_path + "P" + problem_num.ToString() + "_data.txt");
            
            //Unique Scenario ID
            string buffer = sr.ReadLine().Trim();
            // Trim runs first so that leading indentation does not become an empty first token.
            // ss[0] is then the label and ss[1] the value.
            string[] ss = buffer.Split(blanks);
            problem_ID = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // Input Horizon Line
            buffer = sr.ReadLine();

            // Input Horizon
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            num_periods = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // System Dynamics
            buffer = sr.ReadLine();

            // Unit Dynamics
            buffer = sr.ReadLine();

            // Initial Coverage, Incentive Levels
            buffer = sr.ReadLine().Trim();
            // The level text is kept as-is with no case normalisation, so "low" or "Low" would
            // match none of the utility methods' checks.
            ss = buffer.Split(blanks);
            Initial_Level_Coverage_Hospital_Care_Patients = ss[1];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Initial_Level_Incentive_Hospital_Care_Resources = ss[1];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Initial_Level_Incentive_Hospital_Care_Institutions = ss[1];

            // Headers Line
            buffer = sr.ReadLine();

            // After one header line, the home-care block repeats the hospital block in the same
            // order: patients coverage, resources incentive, institutions incentive.
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Initial_Level_Coverage_Home_Care_Patients = ss[1];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Initial_Level_Incentive_Home_Care_Resources = ss[1];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Initial_Level_Incentive_Home_Care_Institutions = ss[1];

            // System Dynamics
            buffer = sr.ReadLine();

            // Change Levels
            buffer = sr.ReadLine();

            // Headers Line
            buffer = sr.ReadLine();

            // Lines
            buffer = sr.ReadLine();
            // Together with the read just above, twelve lines are discarded here before the first
            // intervention block, so the change-level section must keep exactly that many lines.
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();

            // Start Hospital Patients Coverage
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // In each intervention block, the first number becomes the Sim switch period, the
            // second becomes the Opt switch period, and the third line is the impact level text.
            SimTime_Coverage_Hospital_Care_Patients = int.Parse(ss[1]);

            // Stop Hospital Patients Coverage
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            OptTime_Coverage_Hospital_Care_Patients = int.Parse(ss[1]);

            // Impact Level Hospital Patients Coverage
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Impact_Level_Coverage_Hospital_Care_Patients = ss[1];

            // Lines
            buffer = sr.ReadLine();

            // Start Hospital Resources Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            SimTime_Incentive_Hospital_Care_Resources = int.Parse(ss[1]);

            // Stop Hospital Resources Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            OptTime_Incentive_Hospital_Care_Resources = int.Parse(ss[1]);

            // Impact Level Hospital Resources Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Impact_Level_Incentive_Hospital_Care_Resources = ss[1];

            // Lines
            buffer = sr.ReadLine();

            // Start Hospital Institutions Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            SimTime_Incentive_Hospital_Care_Institutions = int.Parse(ss[1]);

            // Stop Hospital Institutions Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            OptTime_Incentive_Hospital_Care_Institutions = int.Parse(ss[1]);

            // Impact Level Hospital Institutions Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Impact_Level_Incentive_Hospital_Care_Institutions = ss[1];

            // Lines
            buffer = sr.ReadLine();
            // Together with the read just above, two lines are skipped here instead of the single
            // line used between the hospital blocks. This separates the hospital interventions
            // from the home-care ones.
            buffer = sr.ReadLine();

            // Start Patients Coverage
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            SimTime_Coverage_Home_Care_Patients = int.Parse(ss[1]);

            // Stop Patients Coverage
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            OptTime_Coverage_Home_Care_Patients = int.Parse(ss[1]);

            // Impact Level Patients Coverage
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Impact_Level_Coverage_Home_Care_Patients = ss[1];

            // Lines
            buffer = sr.ReadLine();

            // Start Resources Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            SimTime_Incentive_Home_Care_Resources = int.Parse(ss[1]);

            // Stop Resources Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            OptTime_Incentive_Home_Care_Resources = int.Parse(ss[1]);

            // Impact Level Resources Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Impact_Level_Incentive_Home_Care_Resources = ss[1];
            
            // Lines
            buffer = sr.ReadLine();

            // Start Institutions Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            SimTime_Incentive_Home_Care_Institutions = int.Parse(ss[1]);

            // Stop Institutions Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            OptTime_Incentive_Home_Care_Institutions = int.Parse(ss[1]);

            // Impact Level Institutions Incentive
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Impact_Level_Incentive_Home_Care_Institutions = ss[1];

            // Lines
            buffer = sr.ReadLine();

            // Headers Line
            buffer = sr.ReadLine();

            // Start Technology
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The technology block has the same three-line shape, but it is preceded by a header
            // line and its impact value is numeric.
            SimTime_Change_Resource_Supply = int.Parse(ss[1]);

            // Stop Technology
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            OptTime_Change_Resource_Supply = int.Parse(ss[1]);

            // Impact Level 
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Impact_Level_Change_Resource_Supply = double.Parse(ss[1]);

            // Headers Line - Patients
            buffer = sr.ReadLine();

            // Line
            buffer = sr.ReadLine();

            // Number of Patient Groups
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // This must be read before the loop below because it sets both the array size and the
            // number of lines the loop consumes.
            num_pg = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // Number of Patients from Actual Data
            num_pg_agents_p = new int[num_pg];

            // Reads one line per patient group, in group order. The value at ss[1] becomes the
            // count for index p, and a line with no second token throws IndexOutOfRangeException.
            for (int p = 0; p < num_pg; p++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);
                num_pg_agents_p[p] = int.Parse(ss[1]);
            }

            // Total Pool of Patients
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The total line follows the last group line directly, with no separator, so num_pg
            // must match the number of group lines in the file.
            tot_p_agents = int.Parse(ss[1]);

            // Headers Line - Resources
            buffer = sr.ReadLine();

            // Line 
            buffer = sr.ReadLine();

            // Number of Groups of Resources
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // Read here, after the patient section, but also used later to size the mismatch
            // matrices. Its value therefore affects how many tokens each patient-resource row must
            // carry.
            num_rg = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // Number of Resources
            num_rg_agents_r = new int[num_rg];

            for (int r = 0; r < num_rg; r++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);
                num_rg_agents_r[r] = int.Parse(ss[1]);
            }

            // Total Pool of Resources
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            tot_r_agents = int.Parse(ss[1]);

            // Standard Capacity of Resources
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // Parsed as a double, unlike the learning time on the next line, which must be an
            // integer.
            std_cap_rg = double.Parse(ss[1]);

            // Standard Learning Time Towards Its Full Capacity
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            std_LT_rg = int.Parse(ss[1]);

            // Headers Line - Institutions
            buffer = sr.ReadLine();

            // Line
            buffer = sr.ReadLine();

            // Number of Groups of Institutions
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            num_ig = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // Sized from num_ig, read just above. The loop then consumes exactly num_ig lines
            // before the institution total.
            num_ig_agents_i = new int[num_ig];

            for (int i = 0; i < num_ig; i++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);
                num_ig_agents_i[i] = int.Parse(ss[1]);
            }

            // Total Pool of Institutions
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            tot_i_agents = int.Parse(ss[1]);

            // Coefficient of Buffer Percentage
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The buffer coefficient sits in the institution section, directly after the
            // institution total.
            std_buffer_ratio = double.Parse(ss[1]);

            // Headers Line - Care Levels
            buffer = sr.ReadLine();

            // Line 
            buffer = sr.ReadLine();

            // Number of Care Levels
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            num_c = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // Has one standard value per care level, filled from the next num_c lines.
            std_cr_c = new double[num_c];

            for (int c = 0; c < num_c; c++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);
                std_cr_c[c] = double.Parse(ss[1]);
            }

            // Headers Line - Efficiency
            buffer = sr.ReadLine();

            // Line
            buffer = sr.ReadLine();

            // Number of Capacity Requirement Efficiency Levels
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // Sets both the row count of Cap_Req_Coeff_Fn_j and the number of candidate levels
            // Calculate_Efficiency_Gain_Level scans.
            num_eff = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // Each row line needs at least three values after its label; fewer throws
            // IndexOutOfRangeException when ss[2] or ss[3] is read.
            Cap_Req_Coeff_Fn_j = new double[num_eff, 3];

            for (int eff = 0; eff < num_eff; eff++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);
                Cap_Req_Coeff_Fn_j[eff, 0] = double.Parse(ss[1]);
                Cap_Req_Coeff_Fn_j[eff, 1] = double.Parse(ss[2]);
                Cap_Req_Coeff_Fn_j[eff, 2] = double.Parse(ss[3]);
            }

            // Headers Line - Competition
            buffer = sr.ReadLine();

            // Number of Resource Completion Efficiency Levels
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // Unlike the efficiency section, only one header line comes before this count, with no
            // extra separator line.
            num_comp = int.Parse(ss[1]);

            // Headers Line
            buffer = sr.ReadLine();

            // The row for each competition level carries three values. Column 1 is the inclusive
            // upper threshold that Calculate_Competition_Level tests.
            Res_Comp_Fn_l = new double[num_comp, 3];

            for (int comp = 0; comp < num_comp; comp++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);
                Res_Comp_Fn_l[comp, 0] = double.Parse(ss[1]);
                Res_Comp_Fn_l[comp, 1] = double.Parse(ss[2]);
                Res_Comp_Fn_l[comp, 2] = double.Parse(ss[3]);
            }

            // Headers Line - Mismatch Utilities
            buffer = sr.ReadLine();

            // Lines
            buffer = sr.ReadLine();
            // Together with the read just above, five lines are skipped before the first mismatch
            // matrix.
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();

            // Must follow the reads of num_pg and num_rg, which size it. Each row line is a label
            // followed by num_rg values. For example, with num_rg 3 the line "P1 0.2 0.4 0.1"
            // fills columns 0 to 2 from ss[1] to ss[3].
            U_p_r_mismatch_pg_rg = new double[num_pg, num_rg];

            for (int p = 0; p < num_pg; p++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);

                for (int r = 0; r < num_rg; r++)
                {
                    U_p_r_mismatch_pg_rg[p, r] = double.Parse(ss[1 + r]);
                }
            }

            // Lines
            buffer = sr.ReadLine();
            // Together with the read just above, three lines separate each mismatch matrix from
            // the next.
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();

            // Each patient row needs num_ig values after its label, read into columns 0 to
            // num_ig-1.
            U_p_i_mismatch_pg_ig = new double[num_pg, num_ig];

            for (int p = 0; p < num_pg; p++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);

                for (int i = 0; i < num_ig; i++)
                {
                    U_p_i_mismatch_pg_ig[p, i] = double.Parse(ss[1 + i]);
                }
            }

            // Lines
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();

            // Rows here are resource groups, not patient groups, so the file needs num_rg lines in
            // this block.
            U_r_i_mismatch_rg_ig = new double[num_rg, num_ig];

            for (int r = 0; r < num_rg; r++)
            {
                buffer = sr.ReadLine().Trim();
                ss = buffer.Split(blanks);

                for (int i = 0; i < num_ig; i++)
                {
                    U_r_i_mismatch_rg_ig[r, i] = double.Parse(ss[1 + i]);
                }
            }

            // Headers Line - Coverage and Incentive Intervention Impact Levels
            buffer = sr.ReadLine();

            // Lines
            buffer = sr.ReadLine();
            // Together with the read just above, four lines are skipped before the first coverage
            // row.
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();

            // The next three lines fill these arrays in the fixed order high, moderate, low. Each
            // line has a label followed by num_comp values.
            Up_high_hospital_coverage_l = new double[num_comp];
            Up_mod_hospital_coverage_l = new double[num_comp];
            Up_low_hospital_coverage_l = new double[num_comp];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Up_high_hospital_coverage_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Up_mod_hospital_coverage_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Up_low_hospital_coverage_l[l] = double.Parse(ss[1 + l]);
            }

            // Lines
            buffer = sr.ReadLine();

            // Home-care coverage rows follow a single skipped line and use the same high,
            // moderate, low order.
            Up_high_homecare_coverage_l = new double[num_comp];
            Up_mod_homecare_coverage_l = new double[num_comp];
            Up_low_homecare_coverage_l = new double[num_comp];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Up_high_homecare_coverage_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Up_mod_homecare_coverage_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Up_low_homecare_coverage_l[l] = double.Parse(ss[1 + l]);
            }

            // Lines
            buffer = sr.ReadLine();
            // Together with the read just above, three lines separate patient coverage from the
            // incentive rows. In the file, the resource (Ur) rows come before the institution (Ui)
            // rows.
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();

            // These are hospital resource incentive utilities, with num_comp values per row in
            // high, moderate, low order.
            Ur_high_hospital_incentive_l = new double[num_comp];
            Ur_mod_hospital_incentive_l = new double[num_comp];
            Ur_low_hospital_incentive_l = new double[num_comp];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ur_high_hospital_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ur_mod_hospital_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ur_low_hospital_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            // Lines
            buffer = sr.ReadLine();

            // After one skipped line, the home-care resource incentive rows repeat the hospital
            // layout.
            Ur_high_homecare_incentive_l = new double[num_comp];
            Ur_mod_homecare_incentive_l = new double[num_comp];
            Ur_low_homecare_incentive_l = new double[num_comp];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ur_high_homecare_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ur_mod_homecare_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ur_low_homecare_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            // Lines
            buffer = sr.ReadLine();
            // Together with the read just above, three lines are skipped before the institution
            // incentive rows, which the institution utility method reads.
            buffer = sr.ReadLine();
            buffer = sr.ReadLine();

            Ui_high_hospital_incentive_l = new double[num_comp];
            Ui_mod_hospital_incentive_l = new double[num_comp];
            Ui_low_hospital_incentive_l = new double[num_comp];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ui_high_hospital_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ui_mod_hospital_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ui_low_hospital_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            // Lines
            buffer = sr.ReadLine();

            // The home-care institution incentive rows are the last per-level utilities in the
            // file.
            Ui_high_homecare_incentive_l = new double[num_comp];
            Ui_mod_homecare_incentive_l = new double[num_comp];
            Ui_low_homecare_incentive_l = new double[num_comp];

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ui_high_homecare_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ui_mod_homecare_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);

            for (int l = 0; l < num_comp; l++)
            {
                Ui_low_homecare_incentive_l[l] = double.Parse(ss[1 + l]);
            }

            // Headers Line - Max Utilities
            buffer = sr.ReadLine();

            // Line
            buffer = sr.ReadLine();

            // Max Patient Utility
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The three maxima come on consecutive lines in the order patient, institution,
            // resource.
            max_p_utility = double.Parse(ss[1]);

            // Max Institution Utility
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            max_i_utility = double.Parse(ss[1]);

            // Max Resource Utility
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            max_r_utility = double.Parse(ss[1]);

            // Headers Line - Time Periods
            buffer = sr.ReadLine();

            // Line
            buffer = sr.ReadLine();

            // Total Times Periods for the Simulation Run
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // A single separator line follows this value before the decision-framework header.
            num_t_sim = int.Parse(ss[1]);

            // Line
            buffer = sr.ReadLine();

            // Headers Line - Decision Frameworks
            buffer = sr.ReadLine();

            // Line
            buffer = sr.ReadLine();

            // Patient Priority Decision Framework Sequence
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The three sequence values are read as integers, in the order patient, institution,
            // resource.
            PP_Seq = int.Parse(ss[1]);

            // Institution Priority Decision Framework Sequence
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            IP_Seq = int.Parse(ss[1]);

            // Resource Priority Decision Framework Sequence
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            RP_Seq = int.Parse(ss[1]);

            // Number of Periods in the Look Ahead
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The look-ahead count comes right after the three sequence values and before the
            // delta settings.
            num_t_opt = int.Parse(ss[1]);

            // Initial Delta
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            initial_delta = double.Parse(ss[1]);

            // Final Delta
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            final_delta = double.Parse(ss[1]);

            // Delta Decrement
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            delta_decrement = double.Parse(ss[1]);

            // Max Rerun Count
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            max_k = int.Parse(ss[1]);

            // Multiple of Rerun
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            num_m = int.Parse(ss[1]);

            // Epsilon
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            epsilon = double.Parse(ss[1]);

            // Central Optimization Solution Time
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The three solution-time values are parsed as integers, so a fractional value on any
            // of these lines throws.
            Central_Opt_Soln_Time = int.Parse(ss[1]);

            // OF Initial Solution Time
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Opt_Framework_Initial_Soln_Time = int.Parse(ss[1]);

            // OF Regular Solution Time
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Opt_Framework_Regular_Soln_Time = int.Parse(ss[1]);

            // Big M1
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            // The three Big M values are the last lines read; any text after Big M3 is ignored.
            Big_M1 = double.Parse(ss[1]);

            // Big M2
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Big_M2 = double.Parse(ss[1]);

            // Big M3
            buffer = sr.ReadLine().Trim();
            ss = buffer.Split(blanks);
            Big_M3 = double.Parse(ss[1]);
            // The reader is closed only after the last value is parsed. Once the constructor
            // returns, every field read above is set.
            sr.Close();
        }

        /// <summary>
        /// Adds the patient-resource and patient-institution mismatch utilities for the given
        /// groups, then one hospital (c_iter 0) or home-care (c_iter 1) coverage utility at
        /// comp_level. alg_type "Sim" takes the switch period from the SimTime field and "Opt" from
        /// the OptTime field; other text leaves it at 0, so periods of 0 or more get the impact
        /// level. For example, with mismatches 0.5 and 0.2, switch period 10, period 4, initial
        /// level "MOD" and Up_mod_hospital_coverage_l[comp_level] of 1.5, the result is 2.2.
        /// </summary>
        public double Calculate_Patients_Unit_Cap_Flow_Utility(string alg_type, int pg_iter, int ig_iter, int rg_iter, int c_iter, int comp_level, DATA data, int curr_period)
        {
            double res = 0;

            // The mismatch terms are read from the data argument, while the coverage levels and
            // arrays below come from this instance.
            res += data.U_p_r_mismatch_pg_rg[pg_iter, rg_iter];
            res += data.U_p_i_mismatch_pg_ig[pg_iter, ig_iter];

            int Level1_Impact_Time = 0;

            // For any c_iter other than 0 or 1, both branches are skipped and the result is just
            // the mismatch sum.
            if (c_iter == 0)
            {
                if (alg_type == "Sim")
                {
                    Level1_Impact_Time = SimTime_Coverage_Hospital_Care_Patients;
                }

                if (alg_type == "Opt")
                {
                    Level1_Impact_Time = OptTime_Coverage_Hospital_Care_Patients;
                }

                // The test is strict less-than, so the impact level already applies at the switch
                // period itself. For example, with switch period 10, periods 0 to 9 use the
                // initial level and period 10 onward uses the impact level.
                if (curr_period < Level1_Impact_Time)
                {
                    // These three checks are separate ifs on distinct exact strings, so at most
                    // one adds a term. comp_level must lie in 0 to num_comp-1; -1 or any larger
                    // value throws IndexOutOfRangeException.
                    if (Initial_Level_Coverage_Hospital_Care_Patients == "LOW")
                    {
                        res = res + Up_low_hospital_coverage_l[comp_level];
                    }

                    if (Initial_Level_Coverage_Hospital_Care_Patients == "MOD")
                    {
                        res = res + Up_mod_hospital_coverage_l[comp_level];
                    }

                    if (Initial_Level_Coverage_Hospital_Care_Patients == "HIGH")
                    {
                        res = res + Up_high_hospital_coverage_l[comp_level];
                    }
                }

                else
                {
                    if (Impact_Level_Coverage_Hospital_Care_Patients == "LOW")
                    {
                        res = res + Up_low_hospital_coverage_l[comp_level];
                    }

                    if (Impact_Level_Coverage_Hospital_Care_Patients == "MOD")
                    {
                        res = res + Up_mod_hospital_coverage_l[comp_level];
                    }

                    if (Impact_Level_Coverage_Hospital_Care_Patients == "HIGH")
                    {
                        res = res + Up_high_hospital_coverage_l[comp_level];
                    }
                }
            }

            // Mirrors the hospital branch, using the home-care coverage switch periods, levels and
            // Up_*_homecare arrays.
            if (c_iter == 1)
            {
                if (alg_type == "Sim")
                {
                    Level1_Impact_Time = SimTime_Coverage_Home_Care_Patients;
                }

                if (alg_type == "Opt")
                {
                    Level1_Impact_Time = OptTime_Coverage_Home_Care_Patients;
                }

                if (curr_period < Level1_Impact_Time)
                {
                    if (Initial_Level_Coverage_Home_Care_Patients == "LOW")
                    {
                        res = res + Up_low_homecare_coverage_l[comp_level];
                    }

                    if (Initial_Level_Coverage_Home_Care_Patients == "MOD")
                    {
                        res = res + Up_mod_homecare_coverage_l[comp_level];
                    }

                    if (Initial_Level_Coverage_Home_Care_Patients == "HIGH")
                    {
                        res = res + Up_high_homecare_coverage_l[comp_level];
                    }
                }

                else
                {
                    if (Impact_Level_Coverage_Home_Care_Patients == "LOW")
                    {
                        res = res + Up_low_homecare_coverage_l[comp_level];
                    }

                    if (Impact_Level_Coverage_Home_Care_Patients == "MOD")
                    {
                        res = res + Up_mod_homecare_coverage_l[comp_level];
                    }

                    if (Impact_Level_Coverage_Home_Care_Patients == "HIGH")
                    {
                        res = res + Up_high_homecare_coverage_l[comp_level];
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Uses the same pattern as the patient method, but with the patient-institution and
        /// resource-institution mismatches and the Ui incentive arrays. The switch periods and
        /// levels come from the hospital or home-care institution incentive fields. pg_iter and
        /// rg_iter index only the mismatch tables.
        /// </summary>
        public double Calculate_Institutions_Unit_Cap_Flow_Utility(string alg_type, int pg_iter, int ig_iter, int rg_iter, int c_iter, int comp_level, DATA data, int curr_period)
        {
            double res = 0;

            // Both mismatch terms share ig_iter as their institution column, so the institution
            // group has to be valid in both tables.
            res += data.U_p_i_mismatch_pg_ig[pg_iter, ig_iter];
            res += data.U_r_i_mismatch_rg_ig[rg_iter, ig_iter];

            int Level1_Impact_Time = 0;

            // As in the patient method, alg_type chooses the switch period, and unrecognised text
            // leaves it at 0, which selects the impact level.
            if (c_iter == 0)
            {
                if (alg_type == "Sim") Level1_Impact_Time = SimTime_Incentive_Hospital_Care_Institutions;
                if (alg_type == "Opt") Level1_Impact_Time = OptTime_Incentive_Hospital_Care_Institutions;
                
                // For example, with a Sim switch period of 5 and curr_period 5, the impact level
                // is used because 5 < 5 is false.
                if (curr_period < Level1_Impact_Time)
                {
                    if (Initial_Level_Incentive_Hospital_Care_Institutions == "LOW")
                    {
                        res = res + Ui_low_hospital_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Hospital_Care_Institutions == "MOD")
                    {
                        res = res + Ui_mod_hospital_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Hospital_Care_Institutions == "HIGH")
                    {
                        res = res + Ui_high_hospital_incentive_l[comp_level];
                    }
                }

                else
                {
                    if (Impact_Level_Incentive_Hospital_Care_Institutions == "LOW")
                    {
                        res = res + Ui_low_hospital_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Hospital_Care_Institutions == "MOD")
                    {
                        res = res + Ui_mod_hospital_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Hospital_Care_Institutions == "HIGH")
                    {
                        res = res + Ui_high_hospital_incentive_l[comp_level];
                    }
                }
            }

            // Home-care institutions use the Ui_*_homecare arrays and their own initial and impact
            // levels.
            if (c_iter == 1)
            {
                if (alg_type == "Sim") Level1_Impact_Time = SimTime_Incentive_Home_Care_Institutions;
                if (alg_type == "Opt") Level1_Impact_Time = OptTime_Incentive_Home_Care_Institutions;
                
                if (curr_period < Level1_Impact_Time)
                {
                    if (Initial_Level_Incentive_Home_Care_Institutions == "LOW")
                    {
                        res = res + Ui_low_homecare_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Home_Care_Institutions == "MOD")
                    {
                        res = res + Ui_mod_homecare_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Home_Care_Institutions == "HIGH")
                    {
                        res = res + Ui_high_homecare_incentive_l[comp_level];
                    }
                }

                else
                {
                    if (Impact_Level_Incentive_Home_Care_Institutions == "LOW")
                    {
                        res = res + Ui_low_homecare_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Home_Care_Institutions == "MOD")
                    {
                        res = res + Ui_mod_homecare_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Home_Care_Institutions == "HIGH")
                    {
                        res = res + Ui_high_homecare_incentive_l[comp_level];
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Adds the patient-resource and resource-institution mismatches, then one Ur incentive
        /// utility. The switch periods and levels come from the hospital (c_iter 0) or home-care
        /// (c_iter 1) resource incentive fields, with the same Sim/Opt selection and strict
        /// less-than test as the other two methods.
        /// </summary>
        public double Calculate_Resources_Unit_Cap_Flow_Utility(string alg_type, int pg_iter, int ig_iter, int rg_iter, int c_iter, int comp_level, DATA data, int curr_period)
        {
            double res = 0;

            // rg_iter is the column index of the first table and the row index of the second.
            res += data.U_p_r_mismatch_pg_rg[pg_iter, rg_iter];
            res += data.U_r_i_mismatch_rg_ig[rg_iter, ig_iter];

            int Level1_Impact_Time = 0;

            if (c_iter == 0)
            {
                if (alg_type == "Sim") Level1_Impact_Time = SimTime_Incentive_Hospital_Care_Resources;
                if (alg_type == "Opt") Level1_Impact_Time = OptTime_Incentive_Hospital_Care_Resources;

                if (curr_period < Level1_Impact_Time)
                {
                    if (Initial_Level_Incentive_Hospital_Care_Resources == "LOW")
                    {
                        res = res + Ur_low_hospital_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Hospital_Care_Resources == "MOD")
                    {
                        res = res + Ur_mod_hospital_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Hospital_Care_Resources == "HIGH")
                    {
                        res = res + Ur_high_hospital_incentive_l[comp_level];
                    }
                }

                else
                {
                    if (Impact_Level_Incentive_Hospital_Care_Resources == "LOW")
                    {
                        res = res + Ur_low_hospital_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Hospital_Care_Resources == "MOD")
                    {
                        res = res + Ur_mod_hospital_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Hospital_Care_Resources == "HIGH")
                    {
                        res = res + Ur_high_hospital_incentive_l[comp_level];
                    }
                }
            }

            if (c_iter == 1)
            {
                if (alg_type == "Sim") Level1_Impact_Time = SimTime_Incentive_Home_Care_Resources;
                if (alg_type == "Opt") Level1_Impact_Time = OptTime_Incentive_Home_Care_Resources;
                
                // The initial level applies strictly before the switch period and the impact level
                // from it onward; other c_iter values add nothing.
                if (curr_period < Level1_Impact_Time)
                {
                    if (Initial_Level_Incentive_Home_Care_Resources == "LOW")
                    {
                        res = res + Ur_low_homecare_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Home_Care_Resources == "MOD")
                    {
                        res = res + Ur_mod_homecare_incentive_l[comp_level];
                    }

                    if (Initial_Level_Incentive_Home_Care_Resources == "HIGH")
                    {
                        res = res + Ur_high_homecare_incentive_l[comp_level];
                    }
                }

                else
                {
                    if (Impact_Level_Incentive_Home_Care_Resources == "LOW")
                    {
                        res = res + Ur_low_homecare_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Home_Care_Resources == "MOD")
                    {
                        res = res + Ur_mod_homecare_incentive_l[comp_level];
                    }

                    if (Impact_Level_Incentive_Home_Care_Resources == "HIGH")
                    {
                        res = res + Ur_high_homecare_incentive_l[comp_level];
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Divides the given utility by the maximum for actor_type, which must be exactly
        /// "patient", "institution" or "resource" in lowercase. Any other text returns 0. For
        /// example, a utility of 6.0 with max_p_utility 8.0 gives 0.75. The maxima are read from
        /// this instance, not from the data argument.
        /// </summary>
        public double Normalize_Unit_Utilities(DATA data, double curr_unit_cap_flow_utility, string actor_type)
        {
            double res = 0;

            if (actor_type == "patient")
            {
                res = curr_unit_cap_flow_utility / max_p_utility;
            }

            if (actor_type == "institution")
            {
                res = curr_unit_cap_flow_utility / max_i_utility;
            }

            if (actor_type == "resource")
            {
                res = curr_unit_cap_flow_utility / max_r_utility;
            }

            return res;
        }

        /// <summary>
        /// Scans the efficiency rows in order and returns the first one whose column-1 threshold is
        /// at least the ratio, so each threshold is an inclusive upper bound. For example, with
        /// thresholds 0.3, 0.6 and 1.0, a ratio of 0.45 gives 1, and exactly 0.6 also gives 1. The
        /// first matching row wins, so the thresholds select bands only when they ascend.
        /// </summary>
        public int Calculate_Efficiency_Gain_Level(DATA data, double ig_selecting_patients_ratio, int t_iter)
        {
            for (int eff = 0; eff < data.num_eff; eff++)
            {
                if (ig_selecting_patients_ratio <= data.Cap_Req_Coeff_Fn_j[eff, 1])
                {
                    return eff;
                }
            }

            // Returned when no threshold covers the ratio or when num_eff is 0. Callers must check
            // for it before using the result as an index.
            return -1;
        }

        /// <summary>
        /// Works the same way as the efficiency scan, but over Res_Comp_Fn_l column 1. For example,
        /// with thresholds 0.5 and 1.0, a ratio of 0.7 gives 1. The result is the comp_level that
        /// the utility methods use to index the Up, Ui and Ur arrays.
        /// </summary>
        public int Calculate_Competition_Level(DATA data, double rg_contracted_capacity_ratio, int t_iter)
        {
            for (int comp = 0; comp < data.num_comp; comp++)
            {
                if (rg_contracted_capacity_ratio <= data.Res_Comp_Fn_l[comp, 1])
                {
                    return comp;
                }
            }

            // When the ratio exceeds every threshold, -1 is returned. Passing it on unchanged as
            // comp_level would make the utility methods throw IndexOutOfRangeException.
            return -1;
        }
    }
}
