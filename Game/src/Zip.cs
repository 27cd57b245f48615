using System.IO;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>
/// Zip archives of the game data.
/// </summary>
public class Zip
{
    /// <summary>
    /// Writes every file of the archive under directory, keeping the archive's folders and
    /// replacing files already there; an entry whose path leads outside directory is skipped.
    /// </summary>
    public static void UnZipDirectory(Stream zipStream, string directory, int bufferSize)
    {
        string root = Path.GetFullPath(directory);
        if (!root.EndsWith(Path.DirectorySeparatorChar.ToString())) root += Path.DirectorySeparatorChar;
        byte[] buffer = new byte[bufferSize];
        ZipInputStream zip = new ZipInputStream(zipStream);
        zip.IsStreamOwner = false;
        ZipEntry entry;
        while ((entry = zip.GetNextEntry()) != null)
        {
            string path = Path.GetFullPath(Path.Combine(root, entry.Name));
            if (!path.StartsWith(root)) continue;
            if (entry.IsDirectory)
            {
                Directory.CreateDirectory(path);
                continue;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = File.Create(path))
            {
                int count;
                while ((count = zip.Read(buffer, 0, buffer.Length)) > 0)
                {
                    file.Write(buffer, 0, count);
                }
            }
        }
    }
}
