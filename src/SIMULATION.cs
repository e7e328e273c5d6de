/*
 * Runs one replication of a period-by-period simulation in which patients choose care plan
 * alternatives and institutions adjust capacity, all held in the SIMSYSTEM model. The first
 * constructor sets the model up. For each period it admits the entering patients in random order,
 * and each patient takes the first preferred alternative the model accepts, with capacity
 * allocated for it. It then visits every capacity grouping of that period in random order to
 * decide and apply hiring or firing, records statistics and prepares contracts for the next
 * period. The second constructor only runs the FOR_OPT setup and simulates no periods.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeBakim
{
    class SIMULATION
    {
        /// <summary>
        /// Holds all simulation state; the constructors fill it, so creating a SIMULATION object
        /// does all the work.
        /// </summary>
        public SIMSYSTEM Sim_Model;
        /// <summary>
        /// Rounds to 8 decimal places (Math.Round's default banker's rounding), so tiny
        /// floating-point residues do not sway the epsilon comparisons in the hiring and firing
        /// logic.
        /// </summary>
        public double ro(double number)
        {
            return Math.Round(number, 8);
        }

        /// <summary>
        /// Builds the model for this replication, simulates periods 1 to data.num_t_sim, and prints
        /// the replication report at the end; problem_ID and max_replications are not read here.
        /// </summary>
        public SIMULATION(int problem_ID, DATA data, Random random_number, int replication, int max_replications)
        {
            string CP_OUT = null;

            Sim_Model = new SIMSYSTEM(data, replication);
            Sim_Model.Create_Institution_Agents_and_CapGroupings(data);
            Sim_Model.Create_Resource_Agents(data);
            Sim_Model.Initialize_Resource_Capacity_Contracts_OnebyOne(data, Sim_Model, CP_OUT, random_number);
            Sim_Model.Initialize_Efficiency_Gains_Levels_for_First_Period(data);//resource contract - efficiency gain initialization
            Sim_Model.Initialize_Competition_Levels_for_First_Period(data);
            Sim_Model.Record_Capacity_Levels_for_First_Period(data);
            
            // SIMULATION FOR REPLICATION "replication" ------------------------------------------------------------------------
            for (int t = 1; t <= data.num_t_sim; t++)
            {

                Console.WriteLine("========================================================");
                Console.WriteLine("REP: " + replication.ToString() + ", PERIOD: " + t.ToString() + " Simulation in progress");

                // Periods are counted from 1, while capacity grouping arrays are indexed with t-1.
                Sim_Model.Create_Entering_Pat_Agents_CPAs_CRs_t(data, t);
                List<Patient> Entering_Patients_in_random_order = Sim_Model.Shuffle_Entering_Patients(random_number, Sim_Model.Entering_Patients);
                int entering_pat_count_in_t = Entering_Patients_in_random_order.Count();
                int selection_imposition = 0;
                Console.WriteLine("                       Selection & Allocation in progress");

                foreach (Patient patient in Entering_Patients_in_random_order)
                {
                    // Efficiency gains are recalculated before every patient, because the previous
                    // patient's selection updates efficiency levels.
                    Sim_Model.Calculate_Current_Efficiency_Gains_Levels(data, t);
                    // The remaining count passed here drops only when a patient is placed, so
                    // patients left without a plan still count.
                    selection_imposition = Sim_Model.Decide_Imposed_Selection(data, entering_pat_count_in_t, t);
                    CarePlanAlt[] Preferred_CPAs = Sim_Model.Determine_Ordered_CPAs_List(patient, t, data, random_number);
                    // Holds the check result code; only 3 means the alternative is taken, and if
                    // no alternative returns 3 the patient gets no plan and nothing is allocated.
                    int yes_or_any = 0;
                    
                    // Patient chooses a feasible CPA in the preference order
                    for (int CPA_SELECT = 0; CPA_SELECT < Preferred_CPAs.Count(); CPA_SELECT++)
                    {
                        CarePlanAlt selected_CPA = Preferred_CPAs[CPA_SELECT];
                        yes_or_any = Sim_Model.Check_Imposition_and_Feasibility_of_CPA(selected_CPA, data, t, random_number, selection_imposition);
                        if (yes_or_any == 3) // CPA is selected
                        {
                            Sim_Model.Care_Plan_Selection_and_Update_Efficiency_Levels(selected_CPA, data, t);
                            Sim_Model.Capacity_Allocation_for_Real_and_Hiring_Firing(selected_CPA, data, t, random_number);
                            entering_pat_count_in_t--;
                            // Both branches break, so each patient takes at most one alternative;
                            // when it is not the top-ranked one, the top-ranked alternative is
                            // passed to Create_Hiring_for_Very_First_CPA.
                            if (selected_CPA == Preferred_CPAs[0])
                            {
                                break;
                            }
                            else
                            {
                                Sim_Model.Create_Hiring_for_Very_First_CPA(Preferred_CPAs[0], data, t, random_number);
                                break;
                            }
                        }
                    }

                }


                Console.WriteLine("                       Hiring & Firing in progress");

                // SHUFFLE -> CapGrouping order in the period for HIRING & FIRING decisions
                List<CapGrouping> UNSHUFFLED_CapGrRandom = new List<CapGrouping>();
                // Runs exactly once, with t_ack = t-1, the zero-based index of the current period.
                for (int t_ack = t - 1; t_ack <= t - 1; t_ack++)
                {
                    foreach (Institution Ins_i in Sim_Model.Ins_List)
                    {
                        for (int cp = 0; cp < data.num_c; cp++)
                        {
                            for (int cg = 0; cg < data.num_rg; cg++)
                            {
                                // Collects one grouping per institution, alternative type and
                                // resource group, with the last index fixed at 0; e.g. 2
                                // institutions, 3 types and 2 groups give 12 entries.
                                CapGrouping CAPGRR = Ins_i.CapGrouping_array[t_ack, cp, cg, 0];
                                UNSHUFFLED_CapGrRandom.Add(CAPGRR);
                            }
                        }
                    }
                }
                List<CapGrouping> SHUFFLED_CapGrRandom = new List<CapGrouping>();
                SHUFFLED_CapGrRandom = Sim_Model.Shuffle_CapGrouping_List(random_number, UNSHUFFLED_CapGrRandom, SHUFFLED_CapGrRandom);

                foreach (CapGrouping CAP_RANDOM in SHUFFLED_CapGrRandom)
                {
                    double Utilized_New = ro(CAP_RANDOM._Utilized_Cap);
                    double Total_New = ro(CAP_RANDOM._Total_Cap);

                    // Groupings whose total is at or below epsilon skip the decision and keep
                    // their existing Hiring and Firing, which are still applied below.
                    if (Total_New > data.epsilon)
                    {
                        // Fully used capacity: the net demand is Hiring minus Firing as left by
                        // the allocation step.
                        if (Total_New - Utilized_New < data.epsilon)
                        {
                            double Ack_firing_new = ro(CAP_RANDOM.Hiring - CAP_RANDOM.Firing);
                            double Acknowledged_Hiring_or_Firing = Ack_firing_new;
                            // With a lead time of at least 2, the previous period's net (index
                            // t-2, valid since t > std_LT_rg >= 2) is subtracted; e.g. net 5 now
                            // and 3 before give 2.
                            if (data.std_LT_rg >= 2 && t > data.std_LT_rg)
                            {
                                Institution Ins = CAP_RANDOM.the_ins;
                                CapGrouping CAP = Ins.CapGrouping_array[t - 1 - 1, CAP_RANDOM.CPA_Type - 1, CAP_RANDOM.CG_Type - 1, 0];
                                double Ack_firing_new_late = ro(CAP.Hiring - CAP.Firing);
                                Acknowledged_Hiring_or_Firing = ro(Ack_firing_new - Ack_firing_new_late);
                            }

                            if (Acknowledged_Hiring_or_Firing > data.epsilon) //######## HIRING
                            {
                                CAP_RANDOM.Hiring = Acknowledged_Hiring_or_Firing;
                                CAP_RANDOM.Firing = 0;
                                // Hiring is raised to at least the utilized amount times the
                                // buffer ratio; e.g. utilized 20, ratio 0.1 and acknowledged 0.5
                                // give hiring 2.
                                double TEMP_Hiring = ro(Utilized_New * data.std_buffer_ratio);
                                if (CAP_RANDOM.Hiring < TEMP_Hiring)
                                {
                                    CAP_RANDOM.Hiring = TEMP_Hiring;
                                }
                            }

                            if (Acknowledged_Hiring_or_Firing < -1 * data.epsilon)//######## FIRING
                            {
                                CAP_RANDOM.Hiring = 0;
                                CAP_RANDOM.Firing = -1 * Acknowledged_Hiring_or_Firing;
                                // Firing is capped first at the total capacity and then at the
                                // amount Decide_Imposed_Firing allows.
                                if (CAP_RANDOM.Firing > CAP_RANDOM._Total_Cap)
                                {
                                    CAP_RANDOM.Firing = CAP_RANDOM._Total_Cap;
                                }
                                double Imposed_Firing = Sim_Model.Decide_Imposed_Firing(data, CAP_RANDOM);
                                if (CAP_RANDOM.Firing > Imposed_Firing)
                                {
                                    CAP_RANDOM.Firing = Imposed_Firing;
                                }
                            }

                            // A net within the open band (-epsilon, epsilon) clears both; a value
                            // exactly at ±epsilon matches none of the three branches.
                            if (Acknowledged_Hiring_or_Firing > -1 * data.epsilon && Acknowledged_Hiring_or_Firing < data.epsilon)//######## NO FIRING & HIRING
                            {
                                CAP_RANDOM.Hiring = 0;
                                CAP_RANDOM.Firing = 0;
                            }


                        }
                        else
                        {
                            // Spare capacity case: Firing is first set to the idle amount, so the
                            // net becomes Hiring minus idle. For example, total 10, utilized 7 and
                            // Hiring 0 give -3, so firing 3 before the caps. With Hiring 5 the net
                            // is 2, so the grouping hires 2 and fires 0. Unlike the full case,
                            // there is no buffer minimum here.
                            CAP_RANDOM.Firing = Total_New - Utilized_New;
                            double Ack_firing_new = ro(CAP_RANDOM.Hiring - CAP_RANDOM.Firing);
                            double Acknowledged_Hiring_or_Firing = Ack_firing_new;
                            if (data.std_LT_rg >= 2 && t > data.std_LT_rg)
                            {
                                Institution Ins = CAP_RANDOM.the_ins;
                                CapGrouping CAP = Ins.CapGrouping_array[t - 1 - 1, CAP_RANDOM.CPA_Type - 1, CAP_RANDOM.CG_Type - 1, 0];
                                double Ack_firing_new_late = ro(CAP.Hiring - CAP.Firing);
                                // Unlike the full-capacity branch, this lagged difference is not
                                // rounded.
                                Acknowledged_Hiring_or_Firing = Ack_firing_new - Ack_firing_new_late;
                            }

                            if (Acknowledged_Hiring_or_Firing > data.epsilon)
                            {
                                CAP_RANDOM.Firing = 0;
                                CAP_RANDOM.Hiring = Acknowledged_Hiring_or_Firing;
                            }

                            if (Acknowledged_Hiring_or_Firing < -1 * data.epsilon)
                            {
                                CAP_RANDOM.Hiring = 0;
                                CAP_RANDOM.Firing = -1 * Acknowledged_Hiring_or_Firing;
                                if (CAP_RANDOM.Firing > CAP_RANDOM._Total_Cap)
                                {
                                    CAP_RANDOM.Firing = CAP_RANDOM._Total_Cap;
                                }
                                double Imposed_Firing = Sim_Model.Decide_Imposed_Firing(data, CAP_RANDOM);
                                if (CAP_RANDOM.Firing > Imposed_Firing)
                                {
                                    CAP_RANDOM.Firing = Imposed_Firing;
                                }
                            }

                            if (Acknowledged_Hiring_or_Firing > -1 * data.epsilon && Acknowledged_Hiring_or_Firing < data.epsilon)
                            {
                                CAP_RANDOM.Hiring = 0;
                                CAP_RANDOM.Firing = 0;
                            }



                        }

                    }

                    // The decided amounts are applied through the grouping's own FIRE_CAPACITY and
                    // HIRE_CAPACITY, which use the model and the shared random source.
                    double Firing_new = CAP_RANDOM.Firing;
                    double Hiring_new = CAP_RANDOM.Hiring;

                    if (Firing_new > data.epsilon)
                    {
                        CAP_RANDOM.FIRE_CAPACITY(data, Sim_Model, random_number, Firing_new, CP_OUT);
                    }
                    if (Hiring_new > data.epsilon)
                    {
                        // Hires only if the lead time ends inside the horizon; e.g. num_t_sim 12
                        // and std_LT_rg 3 allow t = 9 (11 < 12) but not t = 10.
                        if ((t - 1 + data.std_LT_rg) < data.num_t_sim)
                        {
                            CAP_RANDOM.HIRE_CAPACITY(data, Sim_Model, random_number, Hiring_new, CP_OUT);
                        }
                    }


                }

                Console.WriteLine("                       Record_Period_Statistics");
                // Statistics are recorded after hiring and firing, and the next period's contracts
                // and competition levels are derived from this period's end state.
                Sim_Model.Sim_Report.Record_Simulation_Statistics(data, t); 
                Sim_Model.Determine_Resource_Contracts_Calculate_Ratios_and_Resource_Competition_Levels_for_Next_Period(data, t);

            }
            Console.WriteLine("                    Simulation_Reporter");
            // Runs once, after the last period.
            Sim_Model.Sim_Report.Simulation_Reporter(data, replication); // FINAL PRINT out of REPLICATION
        }


        /// <summary>
        /// Setup-only constructor with no replication number: it uses the FOR_OPT creation and
        /// contract steps and runs no periods or reporting.
        /// </summary>
        public SIMULATION(int problem_ID, DATA data, Random random_number)
        {
            string CP_OUT = null;

            Sim_Model = new SIMSYSTEM(data);
            Sim_Model.FOR_OPT_Create_Institution_Agents_and_CapGroupings(data);
            Sim_Model.FOR_OPT_Create_Resource_Agents(data);
            Sim_Model.FOR_OPT_Initialize_Resource_Capacity_Contracts_OnebyOne(data, Sim_Model, CP_OUT, random_number);

        }
    }
}
