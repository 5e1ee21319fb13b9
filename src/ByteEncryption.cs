/*
 * Encrypts and decrypts byte arrays with TripleDES in ECB mode. Each call builds a fresh provider
 * whose key is the 16-byte MD5 digest of the ASCII bytes of the constant, so both directions
 * derive the same key and Decrypt reverses Encrypt. Any exception is logged as a warning and the
 * input array is returned unchanged.
 */
using UnityEngine;
using System;

using System.Text;
using System.Security.Cryptography;

public class ByteEncryption
{
    // Any characters will work here, this helps obfuscate the cache.
    const string ENCRYPTION_KEY = @"ENCRYPTION_KEY_PLACEHOLDER";

    static private byte[] HashStringToByte( string stringToHash )
    {
        MD5CryptoServiceProvider hashProvider = new MD5CryptoServiceProvider();
        byte[] hashBytes = hashProvider.ComputeHash( ASCIIEncoding.ASCII.GetBytes( stringToHash ) );

        return hashBytes;
    }

    static public byte[] Encrypt( byte[] a_BytesToEncrypt )
    {
        try
        {
            TripleDESCryptoServiceProvider key = new TripleDESCryptoServiceProvider();
            key.Key = HashStringToByte( ENCRYPTION_KEY );
            key.Mode = CipherMode.ECB;
            return key.CreateEncryptor().TransformFinalBlock( a_BytesToEncrypt, 0, a_BytesToEncrypt.Length );
        }
        catch(System.Exception e)
        {
            UnityEngine.Debug.LogWarning( "Error encrypting bytes!. Error:\n" + e.ToString() );
            // On failure the caller gets its own bytes back, so the result alone does not show
            // whether encryption happened.
            return a_BytesToEncrypt;
        }
    }

    static public byte[] Decrypt( byte[] a_BytesToDecrypt )
    {
        try
        {
            TripleDESCryptoServiceProvider key = new TripleDESCryptoServiceProvider();
            key.Key = HashStringToByte( ENCRYPTION_KEY );
            key.Mode = CipherMode.ECB;
            return key.CreateDecryptor().TransformFinalBlock( a_BytesToDecrypt, 0, a_BytesToDecrypt.Length );
        }
        catch(System.Exception e)
        {
            UnityEngine.Debug.LogWarning( "Error decrypting bytes!. Error:\n" + e.ToString() );
            return a_BytesToDecrypt;
        }
    }
}
