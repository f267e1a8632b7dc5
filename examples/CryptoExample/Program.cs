using System;
using DRAROTEC.Cryptography;

// Example: Rijndael encryption and decryption of a text, Xor decoding of a base64 password.
// Usage: CryptoExample.exe rijndael <text> <passphrase>
//        CryptoExample.exe xor <base64 encoded password> <key>
class Program
{
    const string InitVector = "@1B2c3D4e5F6g7H8";

    static int Main(string[] args)
    {
        if (args.Length == 3 && args[0] == "rijndael")
        {
            string cipher = CRijndael.EncryptText(args[1], args[2], "DRAROTEC", "SHA1", 2, InitVector, 256);
            Console.WriteLine("Cifrato:    " + cipher);
            Console.WriteLine("Decifrato:  " + CRijndael.DecryptText(cipher, args[2], "DRAROTEC", "SHA1", 2, InitVector, 256));
            return 0;
        }
        if (args.Length == 3 && args[0] == "xor")
        {
            Console.WriteLine(Xor.XorDecode(args[1], args[2]));
            return 0;
        }
        Console.WriteLine("Uso: CryptoExample.exe rijndael <testo> <frase> | xor <base64> <chiave>");
        return 1;
    }
}
