// Stands in for LightBuzz.Archiver (Archiver.Compress / Decompress): handed on to System.IO.Compression.ZipFile.
using System.IO;
using System.IO.Compression;

namespace LightBuzz.Archiver
{
    public static class Archiver
    {
        // Zips a folder (its contents) or a single file into the archive at destination.
        public static void Compress(string source, string destination)
        {
            if (Directory.Exists(source)) { ZipFile.CreateFromDirectory(source, destination); return; }
            using (ZipArchive zip = ZipFile.Open(destination, ZipArchiveMode.Create))
                zip.CreateEntryFromFile(source, Path.GetFileName(source));
        }

        // Unzips the archive at source into the folder destination, overwriting files that are there.
        public static void Decompress(string source, string destination)
        {
            ZipFile.ExtractToDirectory(source, destination, true);
        }
    }
}
