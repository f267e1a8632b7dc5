/*
 * Parses a matrix with rows separated by ';', inverts it modulo the first argument, and prints the
 * inverse and its product with the original as a check.
 */
using System;
using DRAROTEC.Mathematics;

// Example: inverts a matrix modulo n. Rows are separated by ';'.
// Usage: MatrixExample.exe <modulo> "6 24 1; 13 16 10; 20 17 15"
class Program
{
    static int Main(string[] args)
    {
        if (args.Length != 2)
        {
            Console.WriteLine("Uso: MatrixExample.exe <modulo> \"r1c1 r1c2; r2c1 r2c2\"");
            return 1;
        }
        int modulo = int.Parse(args[0]);
        var m = new MatrixI();
        // The ';' separators become line breaks because MatrixI.Parse takes one row per line.
        m.Parse(args[1].Replace(';', '\n'));
        MatrixI inv = m.Inv(modulo);
        Console.WriteLine("Inversa modulo " + modulo + ":");
        Console.WriteLine(inv);
        Console.WriteLine("Prodotto di controllo:");
        Console.WriteLine(MatrixI.product_modulo(inv, m, modulo));
        return 0;
    }
}
