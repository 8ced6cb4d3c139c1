/*
 * Unpacks a zip archive into a target folder entry by entry, creating folders as needed and
 * overwriting files that already exist. An entry whose resolved full path would fall outside the
 * target folder is skipped.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>Extracts a zip (with its folders) under a target folder, replacing files.</summary>
public class UnZipClass
{
    public void UnZipDirectory(string zip, string targetDir, int type)
    {
        byte[] buffer = new byte[4096];
        // root ends with exactly one separator, so a sibling folder such as /out2 does not pass
        // the prefix test for /out.
        string root = Path.GetFullPath(targetDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        using (ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zip)))
        {
            ZipEntry entry;
            while ((entry = zipStream.GetNextEntry()) != null)
            {
                // Backslashes become slashes, so entries written with Windows separators still
                // land in the right subfolders.
                string name = entry.Name.Replace('\\', '/');
                string path = Path.GetFullPath(Path.Combine(targetDir, name));
                if (!path.StartsWith(root, StringComparison.Ordinal))
                {
                    continue;
                }
                if (entry.IsDirectory)
                {
                    Directory.CreateDirectory(path);
                    continue;
                }
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream file = File.Create(path))
                {
                    // The one 4096-byte buffer is reused for every entry; each file is closed
                    // before the next entry is read.
                    StreamUtils.Copy(zipStream, file, buffer);
                }
            }
        }
    }
}
