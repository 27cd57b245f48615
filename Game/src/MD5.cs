using System.IO;
using System.Text;

/// <summary>
/// MD5 digests as 32 lower-case hex digits: of a text's UTF-8 bytes (signs and tickets) or of a
/// file (the version list's checksums).
/// </summary>
public class MD5
{
    public static string Sum(string text)
    {
        return ToHex(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text)));
    }

    public static string GetMd5String(string text)
    {
        return Sum(text);
    }

    public static string PathFile(string path)
    {
        using (FileStream stream = File.OpenRead(path))
        {
            return ToHex(System.Security.Cryptography.MD5.HashData(stream));
        }
    }

    private static string ToHex(byte[] hash)
    {
        StringBuilder sb = new StringBuilder(hash.Length * 2);
        for (int i = 0; i < hash.Length; i++)
        {
            sb.Append(hash[i].ToString("x2"));
        }
        return sb.ToString();
    }
}
