// Stands in for LightBuzz.Archiver (Archiver.Decompress): handed on to System.IO.Compression.ZipFile.
using System.IO.Compression;

namespace LightBuzz.Archiver
{
    public static class Archiver
    {
        // Unzips the archive at source into the folder destination, overwriting files that are there.
        public static void Decompress(string source, string destination)
        {
            ZipFile.ExtractToDirectory(source, destination, true);
        }
    }
}
