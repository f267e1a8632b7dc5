/*
 * Takes one product id and prints the protection kind, the sentinel id and whether the sentinel
 * holds a license for that id. It then prints LicenseController's startup verdict, or the
 * LicenseException message. For ProductsIds.CARGEST_PRODUCT_ID it also prints whether
 * CarGestEnabled is true.
 */
using System;
using DRAROTEC.License;
using UsProtection;

namespace LicenseExample
{
    /// <summary>
    /// Asks LicenseController and the sentinel about the product id given on the command line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int productId;
            // Exactly one integer argument is accepted; anything else prints the usage line and
            // exits with 1.
            if ((args.Length != 1) || !int.TryParse(args[0], out productId))
            {
                Console.WriteLine("Uso: LicenseExample.exe <id prodotto>   (5 = CarGest)");
                return 1;
            }
            IManSentinel sentinel = ManProtectionBoostrap.getInstanceSentinel();
            Console.WriteLine("Protezione: " + (ManProtectionBoostrap.HardwareProtection() ? "chiave SuperPro" : "sentinella software") + ", id " + sentinel.getId());
            // Casting to the ProductId enum prints the member name when one is defined and the
            // number otherwise.
            Console.WriteLine("Prodotto " + (ProductId) productId + ": licenza " + (sentinel.licenseExists(productId) ? "presente" : "assente") + ".");
            try
            {
                // Only LicenseException is caught; any other exception ends the program.
                LicenseController.CheckStartUpLicenseExpired(productId);
                Console.WriteLine("Licenza in corso di validità.");
            }
            catch (LicenseException le)
            {
                Console.WriteLine(le.Message);
            }
            if (productId == ProductsIds.CARGEST_PRODUCT_ID)
            {
                Console.WriteLine(LicenseController.CarGestEnabled() ? "CarGest è abilitato." : "CarGest non è abilitato: manca la licenza.");
            }
            return 0;
        }
    }
}
