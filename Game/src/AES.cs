/*
 * Encrypts and decrypts byte arrays with Rijndael at its default block size, using a 32-byte key
 * and a 16-byte IV built from strings. Both methods build the key and IV the same way, so data
 * round-trips only when the same Key and Vector strings are used on both sides. Failures inside
 * the stream work return null instead of throwing.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

public class AES
{    
    /// <summary> 
    /// AES加密方法 
    /// </summary> 
    /// <param name="Data">要加密的内容字节</param>  
    /// <param name="Key">AES安全秘钥</param>  
    /// <param name="Vector">AES 向量</param> 
    public static byte[] AESEncrypt(byte[] Data, string Key, string Vector) 
    {         
        // The string is padded with spaces to 32 chars before UTF-8 encoding, which always gives
        // at least 32 bytes, and only the first 32 bytes are kept. For example, Key "abc" becomes
        // the bytes for a, b and c followed by 29 space bytes, while a longer key is cut off. A
        // null Key or Vector throws here, before the try.
        byte[] bKey = new byte[32];         
        Array.Copy(Encoding.UTF8.GetBytes(Key.PadRight(bKey.Length)), bKey, bKey.Length); 
        byte[] bVector = new byte[16]; 
        Array.Copy(Encoding.UTF8.GetBytes(Vector.PadRight(bVector.Length)), bVector, bVector.Length); 
        byte[] Cryptograph = null;         // 加密后的密文 
        Rijndael Aes = Rijndael.Create();
        try 
        { 
            // 开辟一块内存流 
            using (MemoryStream Memory = new MemoryStream()) 
            { 
                // 把内存流对象包装成加密流对象 
                using (CryptoStream Encryptor = new CryptoStream(Memory, Aes.CreateEncryptor(bKey, bVector), 
                CryptoStreamMode.Write)) 
                { 
                    // 明文数据写入加密流 
                    Encryptor.Write(Data, 0, Data.Length); 
                    // ToArray on the next line runs before the stream is disposed, so the final
                    // padded block must be flushed here or it would be missing from the result.
                    Encryptor.FlushFinalBlock(); 

                    Cryptograph = Memory.ToArray(); 
                } 
            } 
        } 
        catch 
        { 
            Cryptograph = null; 
        } 

        return Cryptograph; 
    } 

  
    /// <summary> 
    /// AES解密方法 
    /// </summary> 
    /// <param name="Data">被解密的密文 </param> 
    /// <param name="Key">AES安全密钥</param>      
    /// <param name="Vector">AES 向量</param> 
    public static byte[] AESDecrypt(byte[] Data, string Key, string Vector) 
    { 
        byte[] bKey = new byte[32]; 
        Array.Copy(Encoding.UTF8.GetBytes(Key.PadRight(bKey.Length)), bKey, bKey.Length); 
        byte[] bVector = new byte[16]; 
        Array.Copy(Encoding.UTF8.GetBytes(Vector.PadRight(bVector.Length)), bVector, bVector.Length); 
        byte[] original = null; // 解密后的明文 
        Rijndael Aes = Rijndael.Create();
        try 
        { 
            // 开辟一块内存流，存储密文 
            using (MemoryStream Memory = new MemoryStream(Data)) 
            {
                using (CryptoStream Decryptor = new CryptoStream(Memory, Aes.CreateDecryptor(bKey, bVector), 
                    CryptoStreamMode.Read))
                {
                    using (MemoryStream originalMemory = new MemoryStream())
                    {
                        Byte[] Buffer = new Byte[1024];
                        Int32 readBytes = 0;
                        // Reads the decrypted output in 1024-byte chunks until Read returns 0. A
                        // wrong key or IV, or damaged ciphertext, fails the padding check, and the
                        // catch turns that exception into null.
                        while ((readBytes = Decryptor.Read(Buffer, 0, Buffer.Length)) > 0)
                        {
                            originalMemory.Write(Buffer, 0, readBytes);
                        }

                        original = originalMemory.ToArray();
                    }
                }

            } 
        } 
        catch 
        { 
            original = null; 
        } 

        return original; 
    } 


}
