using System;
using System.Text;
using System.IO;
using System.Security.Cryptography;

namespace DRAROTEC.Cryptography
{
    /// <summary>
    /// This class uses a symmetric key algorithm (Rijndael/AES) to encrypt and 
    /// decrypt data. As long as encryption and decryption routines use the same
    /// parameters to generate the keys, the keys are guaranteed to be the same.
    /// The class can be used to encrypt and decrypt strings and byte arrays.
    /// Encrypted strings are always transported in Base64-encoded format.
    /// The encryption key can be specified as a pass phrase, which can be
    /// salted and hashed before being used to generate an appropriate key.
    /// </summary>
    public class CRijndael
    {
        /// <summary>
        /// Derives a key from the specified password.
        /// </summary>
        /// <param name="passPhrase">
        /// Passphrase from which a pseudo-random password will be derived. The
        /// derived password will be used to generate the encryption key.
        /// Passphrase can be any string.
        /// </param>
        /// <param name="saltValue">
        /// Salt value used along with passphrase to generate password. Salt can
        /// be any string. The salt is assumed to be an ASCII string.
        /// </param>
        /// <param name="hashAlgorithm">
        /// Hash algorithm used to generate password, for example "SHA1".
        /// </param>
        /// <param name="passwordIterations">
        /// Number of iterations used to generate password.
        /// </param>
        /// <param name="keySize">
        /// Size of encryption key to generate. Valid values are: 128 bits,
        /// 192 bits, and 256 bits. Longer keys are more secure than shorter keys.
        /// </param>
        /// <returns>
        /// Encryption key with the specified size obtained by passing the
        /// passphrase through multiple hashing iterations using the
        /// specified salt value and hashing algorithm.
        /// </returns>
        public static byte[] DerivePassword(string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, int keySize)
        {
            // Convert the salt into a byte array. Let us assume that it only
            // contains ASCII codes.
            byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

            // First, we must create a password, from which the key will be
            // derived. This password will be generated from the specified
            // passphrase and salt value. The password will be created using
            // the specified hash algorithm. Password creation can be done in
            // several iterations.
            PasswordDeriveBytes password = new PasswordDeriveBytes
            (
                passPhrase,
                saltValueBytes,
                hashAlgorithm,
                passwordIterations
            );

            // Use the password to generate pseudo-random bytes for the encryption
            // key. Specify the size of the key in bytes (instead of bits).
            return password.GetBytes(keySize / 8);
        }
        /// <summary>
        /// Encrypts specified plaintext using Rijndael symmetric key algorithm
        /// and returns the encrypted bytes.
        /// </summary>
        /// <param name="plainTextBytes">
        /// Plaintext value to be encrypted.
        /// </param>
        /// <param name="keyBytes">
        /// Encryption key. 
        /// </param>
        /// <param name="initVectorBytes">
        /// Initialization vector (must be 16 bytes long).
        /// </param>
        /// <returns>
        /// Encrypted value.
        /// </returns>
        public static byte[] Encrypt(byte[] plainTextBytes, byte[] keyBytes, byte[] initVectorBytes)
        {
            byte[] cipherTextBytes;

            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC). Use default options for other symmetric key parameters.
            symmetricKey.Mode = CipherMode.CBC;

            // Generate encryptor from the existing key bytes and initialization
            // vector. Key size will be defined based on the number of the key
            // bytes.
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor
            (
                keyBytes,
                initVectorBytes
            );

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream();

            // Define cryptographic stream (always use Write mode for encryption).
            CryptoStream cryptoStream = new CryptoStream
            (
                memoryStream,
                encryptor,
                CryptoStreamMode.Write
            );
            // Start encrypting.
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

            // Finish encrypting.
            cryptoStream.FlushFinalBlock();

            // Convert our encrypted data from a memory stream into a byte array.
            cipherTextBytes = memoryStream.ToArray();

            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            return cipherTextBytes;
        }

        /// <summary>
        /// Encrypts specified plaintext using Rijndael symmetric key algorithm
        /// and returns a base64-encoded result.
        /// </summary>
        /// <param name="plainText">
        /// Plaintext value to be encrypted.
        /// </param>
        /// <param name="keyBytes">
        /// Encryption key.
        /// </param>
        /// <param name="initVector">
        /// Initialization vector (must be 16 bytes long).
        /// </param> 
        /// <returns>
        /// Encrypted value formatted as a base64-encoded string.
        /// </returns>
        public static string EncryptText(string plainText, byte[] keyBytes, string initVector)
        {
            // Convert strings into byte arrays.
            // The plaintext is encoded as UTF-8, the initialization vector
            // is assumed to contain only ASCII codes.
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);

            return Convert.ToBase64String(Encrypt(plainTextBytes, keyBytes, initVectorBytes));
        }

        public static string EncryptText(string plainText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            byte[] keyBytes = DerivePassword(passPhrase, saltValue, hashAlgorithm, passwordIterations, keySize);
            return EncryptText(plainText, keyBytes, initVector);
        }

        /// <summary>
        /// Decrypts specified ciphertext using Rijndael symmetric key.
        /// </summary>
        /// <param name="cipherTextBytes">
        /// Ciphertext value.
        /// </param>
        /// <param name="keyBytes">
        /// Encryption key.
        /// </param>
        /// <param name="initVectorBytes">
        /// Initialization vector (must be 16 bytes long).
        /// </param>
        /// <returns>
        /// Decrypted bytes, without the padding.
        /// </returns>
        /// <remarks>
        /// Most of the logic in this function is similar to the Encrypt
        /// logic. In order for decryption to work, all parameters of this function
        /// - except cipherTextBytes value - must match the corresponding parameters of
        /// the Encrypt function which was called to generate the
        /// ciphertext.
        /// </remarks>
        public static byte[] Decrypt(byte[] cipherTextBytes, byte[] keyBytes, byte [] initVectorBytes)
        {
            // Create uninitialized Rijndael encryption object.
            RijndaelManaged symmetricKey = new RijndaelManaged();

            // It is reasonable to set encryption mode to Cipher Block Chaining
            // (CBC).
            symmetricKey.Mode = CipherMode.CBC;

            // Generate decryptor from the existing key bytes and initialization
            // vector. Key size will be defined based on the number of the key
            // bytes.
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor
            (
                keyBytes,
                initVectorBytes
            );

            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream(cipherTextBytes);

            // Define cryptographic stream (always use Read mode for decryption).
            CryptoStream cryptoStream = new CryptoStream
            (
                memoryStream,
                decryptor,
                CryptoStreamMode.Read
            );
            // Since at this point we don't know what the size of decrypted data
            // will be, allocate the buffer long enough to hold ciphertext;
            // plaintext is never longer than ciphertext.
            byte[] plainTextBytes = new byte[cipherTextBytes.Length];

            // Start decrypting; Read may return fewer bytes than asked for.
            int decryptedByteCount = 0, read;
            while ((read = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0)
                decryptedByteCount += read;
            Array.Resize(ref plainTextBytes, decryptedByteCount);

            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            return plainTextBytes;
        }

        /// <summary>
        /// Decrypts specified ciphertext using Rijndael symmetric key.
        /// </summary>
        /// <param name="cipherText">
        /// Base64-formatted ciphertext value.
        /// </param>
        /// <param name="keyBytes">
        /// Encryption key.
        /// </param>
        /// <param name="initVector">
        /// Initialization vector (must be 16 bytes long).
        /// </param>
        /// <returns>
        /// Decrypted string value.
        /// </returns>
        /// <remarks>
        /// Most of the logic in this function is similar to the Encrypt
        /// logic. In order for decryption to work, all parameters of this function
        /// - except cipherText value - must match the corresponding parameters of
        /// the Encrypt function which was called to generate the
        /// ciphertext.
        /// </remarks>
        public static string DecryptText(string cipherText, byte[] keyBytes, string initVector)
        {
            // Convert the base64 ciphertext and the initialization vector into
            // byte arrays. The initialization vector is assumed to contain only
            // ASCII codes.
            byte[] cipherTextBytes = Convert.FromBase64String(cipherText);
            byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);

            byte[] plainTextBytes = Decrypt(cipherTextBytes, keyBytes, initVectorBytes);
            return Encoding.UTF8.GetString(plainTextBytes);
        }

        public static string DecryptText(string cipherText, string passPhrase, string saltValue, string hashAlgorithm, int passwordIterations, string initVector, int keySize)
        {
            byte[] keyBytes = DerivePassword(passPhrase, saltValue, hashAlgorithm, passwordIterations, keySize);
            return DecryptText(cipherText, keyBytes, initVector);
        }
    } //end of CRijndael
}
