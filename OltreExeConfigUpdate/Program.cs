/*
 * Validates the single path argument, passes it to OltreExeConfigUpdate, and reports the outcome
 * as an exit code.
 */
using System;
using System.IO;
using System.Linq;

namespace OltreExeConfigUpdate
{
    class Program
    {
        static int Main(string[] args)
        {
            // Exit code 1 means the program did not get exactly one argument.
            if(args.Count() != 1) return 1;
            var fullfilename = args[0];
            // Code 2 when the path plus ".config" does not exist.
            if(!File.Exists(fullfilename + @".config")) return 2;

            try
            {
                var updatingconfig = new OltreExeConfigUpdate(fullfilename);
                updatingconfig.UpdateConfig();
            }
            catch(Exception ex)
            {
                Console.WriteLine("Problemi durante il controllo/aggiornamento del file .config. motivo:\n{0}\nPremere un tasto ...", ex.Message);
                Console.Beep();
                // Pauses so the message stays visible before returning -1.
                Console.ReadKey(true);
                return -1;
            }
            return 0;
        }
    }
}
