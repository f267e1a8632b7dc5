/*
 * Entry point: checks that there is one argument, the executable path, and that its .config
 * exists, then runs the updater.
 */
using System;
using System.IO;
using System.Linq;
namespace CarGestExeConfigUpdate
{
    class Program
    {
        static int Main(string[] args)
        {
            // Exit codes: 1 for a wrong argument count, 2 when no .config exists, -1 on failure, 0
            // on success.
            if (args.Count() != 1)
                return 1;

            string fileName = args[0];
            if (!File.Exists(fileName + ".config"))
                return 2;

            try
            {
                CarGestExeConfigUpdate updater = new CarGestExeConfigUpdate(fileName);
                updater.UpdateConfig();
            }
            catch (Exception e)
            {
                Console.WriteLine("Problemi durante il controllo/aggiornamento del file .config. motivo:\n{0}\nPremere un tasto ...", e.Message);
                Console.Beep();
                // Waits for a key so the message stays visible.
                Console.ReadKey(true);
                return -1;
            }

            return 0;
        }
    }
}
