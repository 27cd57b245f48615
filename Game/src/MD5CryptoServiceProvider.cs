/*
 * Derives from MD5 and adds only an empty public constructor.
 */
using System.Security.Cryptography;

public class MD5CryptoServiceProvider: MD5
{
    public MD5CryptoServiceProvider()
    {
    }
}
