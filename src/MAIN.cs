/*
 * Sets Turkish culture, loads the data for run 3 and runs replications 1 to 2, each with its own
 * seeded simulation. It then builds one more simulation with seed 1 and passes it, with the same
 * data, to the central optimization and then to the optimization framework.
 */
using System;

namespace EvdeBakim
{
    class MAIN
    {
        static void Main(string[] args)
        {
            // Set before any output, so culture-dependent number formatting uses tr-TR rules, such
            // as a comma as the decimal separator.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            int RunID = 3;
            DATA data = new DATA(RunID);
            int repStart = 1, repEnd = 2;
            data.divider = 3000;   

            SIMULATION model1 = null;

            Console.WriteLine("... Loading Data for Problem : " + RunID);
            Random rd;
            for (int repID = repStart; repID <= repEnd; repID++)
            {
                Console.WriteLine("SIMULATION (Rep: " + repID + ") is in Progress");
                // Seeding with repID makes each replication repeatable yet distinct: rep 1 uses
                // seed 1 and rep 2 uses seed 2.
                rd = new Random(repID);
                model1 = new SIMULATION(RunID, data, rd,repID, repEnd);
                model1 = null;
                Console.WriteLine("\n\n\n\n\n\n\n\n\n\n\n\n\n\n");
            }


            
                 rd = new Random(1);

            model1 = new SIMULATION(RunID, data, rd);
            OPTIMIZATION Ox = new OPTIMIZATION(data);

            Console.WriteLine(" ");
            Console.WriteLine("                    ...........................");
            Console.WriteLine("Central Optimization Model is in Progress");
            // Both optimization calls share this data and model1, with the central model running
            // first.
            Ox.Central_Optimization(RunID, data, model1);
            Ox.Optimization_Framework(RunID, data, model1);


        }
    }


}
