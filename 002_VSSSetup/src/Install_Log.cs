using System.Collections.Generic;

namespace VSS_Setup
{
    /// <summary>
    /// What an install adds: the files it creates and the start menu folder of its shortcuts.
    /// </summary>
    public class Install_Log
    {
        public List<string> files = new List<string>();
        public string menu;
    }
}
