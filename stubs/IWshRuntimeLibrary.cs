// Plain stand-in for Windows Script Host's COM library (IWshRuntimeLibrary), which this host
// lacks. A shortcut is saved as a text file at its path, one "name=value" line per value.
using System.IO;

namespace IWshRuntimeLibrary
{
    public interface IWshShortcut
    {
        string TargetPath { get; set; }
        string WorkingDirectory { get; set; }
        string Description { get; set; }
        string IconLocation { get; set; }
        void Save();
    }

    public class WshShellClass
    {
        public object CreateShortcut(string PathLink)
        {
            return new Shortcut(PathLink);
        }

        class Shortcut : IWshShortcut
        {
            readonly string path;
            public Shortcut(string path) { this.path = path; }
            public string TargetPath { get; set; }
            public string WorkingDirectory { get; set; }
            public string Description { get; set; }
            public string IconLocation { get; set; }

            // Windows always has the desktop folder; this host may not, so it is made here.
            public void Save()
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllLines(path, new[] { "TargetPath=" + TargetPath, "WorkingDirectory=" + WorkingDirectory,
                    "Description=" + Description, "IconLocation=" + IconLocation });
            }
        }
    }
}
