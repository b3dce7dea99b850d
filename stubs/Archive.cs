// Replacement for the maker's archive library (CS.Archive), which cannot be had here. It reads
// the package archives as zip files through System.IO.Compression.
using System.IO;
using System.IO.Compression;

namespace CS.Archive
{
    public static class Archive
    {
        /// <summary>
        /// Extracts every entry of the archive file into folder, overwriting files that exist.
        /// Returns false when the archive can't be read.
        /// </summary>
        public static bool UnzipFolder(string folder, string file)
        {
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(file))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        string target = Path.Combine(folder, entry.FullName);
                        if (entry.Name.Length == 0)
                        {
                            Directory.CreateDirectory(target);
                            continue;
                        }
                        Directory.CreateDirectory(Path.GetDirectoryName(target));
                        entry.ExtractToFile(target, true);
                    }
                }
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (InvalidDataException)
            {
                return false;
            }
        }
    }
}
