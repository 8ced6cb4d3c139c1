/*
 * ZipDerctory writes every file and folder under a folder into a new zip, and each entry name
 * starts with that folder's own name. AddFolder walks the folder recursively with one shared copy
 * buffer. Files named like the output zip are skipped wherever they lie.
 */
using System.IO;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;

/// <summary>Zips a folder, the folder itself being the top entry.</summary>
public class zipclass
{
    private int bufferSize;
    /// <summary>
    /// The level passed to SetLevel; the parameterless constructor uses level 6 and a 4096-byte
    /// buffer.
    /// </summary>
    private int level;
    /// <summary>
    /// Set by ZipDerctory and read by AddFolder during the walk.
    /// </summary>
    private string output;

    public zipclass() : this(4096, 6)
    {
    }

    public zipclass(int bufferSize, int level)
    {
        this.bufferSize = bufferSize;
        this.level = level;
    }

    public void ZipDerctory(string folder, string zip)
    {
        // Trailing separators are removed so the name taken below is the folder's own; for
        // example, "C:\data\proj\" gives top "proj".
        folder = folder.TrimEnd('/', '\\');
        string top = folder.Replace('\\', '/');
        top = top.Substring(top.LastIndexOf('/') + 1);
        byte[] buffer = new byte[bufferSize];
        output = Path.GetFileName(zip.Replace('\\', '/'));
        using (ZipOutputStream zipStream = new ZipOutputStream(File.Create(zip)))
        {
            zipStream.SetLevel(level);
            // rootLength is the trimmed folder's length, so EntryName cuts the folder path off
            // each path it gets.
            AddFolder(zipStream, folder, folder.Length, top + "/", buffer);
            zipStream.Finish();
        }
    }

    private void AddFolder(ZipOutputStream zipStream, string dir, int rootLength, string top, byte[] buffer)
    {
        zipStream.PutNextEntry(new ZipEntry(EntryName(dir, rootLength, top) + "/"));
        zipStream.CloseEntry();
        foreach (string file in Directory.GetFiles(dir))
        {
            if (Path.GetFileName(file.Replace('\\', '/')) == output)
            {
                continue;   // the zip being written may lie inside the folder
            }
            ZipEntry entry = new ZipEntry(EntryName(file, rootLength, top));
            entry.DateTime = File.GetLastWriteTime(file);
            zipStream.PutNextEntry(entry);
            using (FileStream stream = File.OpenRead(file))
            {
                StreamUtils.Copy(stream, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
        foreach (string sub in Directory.GetDirectories(dir))
        {
            AddFolder(zipStream, sub, rootLength, top, buffer);
        }
    }

    private static string EntryName(string path, int rootLength, string top)
    {
        // For folder "C:\data\proj", the file "C:\data\proj\img\a.png" leaves "\img\a.png", which
        // becomes "img/a.png" and then "proj/img/a.png". The root folder itself gives "proj", to
        // which AddFolder adds "/".
        return (top + path.Substring(rootLength).Replace('\\', '/').TrimStart('/')).TrimEnd('/');
    }
}
