/*
 * Installs a package into a chosen target folder. On load, the installer's own file name selects a
 * settings file, which fills InstallInfo and a default target path, and LoadDSI reads the saved
 * system info from sys.GPS. Install runs three checks and then starts a worker thread: the path
 * must be long enough, the language must match, and the map ID is recorded. The worker extracts
 * archives and copies folders while a timer on the UI thread shows the current file and reports
 * the result when the thread ends. The shared state between the two threads is held in cur_File
 * and bInstallSuc.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IWshRuntimeLibrary;
using System.Threading;
using System.IO;

namespace VSS_Setup
{
    public partial class Setup : Form
    {
        WshShellClass WshShell;
        /// <summary>
        /// Stays null until Install is clicked; timer1_Tick returns early while it is null.
        /// </summary>
        private Thread InstallThread;
        /// <summary>
        /// CheckLanguageAndRecordMap edits this object in place. Install then saves it to gps_fn,
        /// so it must be loaded first, either by Setup_Load or by bt_Open_Click.
        /// </summary>
        private DefaultSysInfo defSysInfo;
        /// <summary>
        /// Set by LoadDSI and written by Install after copying, so the saved sys.GPS always belongs
        /// to the last folder that LoadDSI saw.
        /// </summary>
        private string gps_fn;
        private DefaultSysInfo CSC_GP_SYS_info;
        /// <summary>
        /// Absolute source root that CopyDirectory and CopySubDIR cut from each source path and
        /// replace with II.CSRS_Dir to build the target path.
        /// </summary>
        private string SourceDIR;

        /// <summary>
        /// Field values here are only defaults; Setup_Load replaces the whole object with one
        /// loaded from the install settings file.
        /// </summary>
        public class InstallInfo
        {
            public string App_Dir = "ADC-2022";
            public string CSRS_Dir = "";
            /// <summary>
            /// Replaced as a whole when Setup_Load loads II from the install settings file.
            /// </summary>
            public string Decription = "CsBot Simulator(Dance) 2014";
            public string StartMenuDirectory = "CoSpaceRobot Studio";
            public string InstallLinkName = "\\CsBot Dance 2014.lnk";
            public string UnInstallLinkName = "\\Uninstall CsBot Dance 2014.lnk";
            public string IconFile = "\\CS\\System\\Dance.ico";
            public string UninStallFileName = "\\Bin\\UnInstall.exe";
            /// <summary>
            /// True marks a map package, which is checked against the current language. False marks
            /// a platform install, which may switch language and also creates shortcuts.
            /// </summary>
            public Boolean bMap = true;
            /// <summary>
            /// None means the package has no language of its own; Get then falls back to Setup_Lan,
            /// and the language check for map packages is skipped.
            /// </summary>
            public LanguageID LanguageID = LanguageID.English;
            public string MyFolder = "MAP";
            public GP_AppID AppID = GP_AppID.KS2;
            public string MapID = "PP0";
        }
        public enum LanguageID
        {
            None = -1,
            English = 0,
            Chinese = 1
        }
        /// <summary>
        /// Values 0 to 5 are used directly as indexes into the six-slot DefaultSysInfo.MapIDs; None
        /// gets no slot.
        /// </summary>
        public enum GP_AppID
        {
            None = -1,
            KS2 = 0,
            KSP = 1,
            KSS = 2,
            KC2 = 3,
            KCP = 4,
            KCS = 5
        }
        public class DefaultSysInfo
        {
            public LanguageID CoreLanID;
            public GP_AppID AppID;
            /// <summary>
            /// One map ID per GP_AppID value, indexed by the enum's integer value.
            /// </summary>
            public string[] MapIDs = new string[6];
        }

        /// <summary>
        /// Becomes Chinese in Setup_Load when the settings file path contains "CN"; otherwise stays
        /// English.
        /// </summary>
        private LanguageID Setup_Lan = LanguageID.English;
        private InstallInfo II = new InstallInfo();
        private string AppFLD = "\\ADC";
        /// <summary>
        /// Picks the English or Chinese text. The package's own LanguageID decides first, and
        /// Setup_Lan decides only when that is None; for example, None with Setup_Lan Chinese
        /// returns cn.
        /// </summary>
        private string Get(string en, string cn)
        {
            if (II.LanguageID == LanguageID.None)
            {
                if (Setup_Lan == LanguageID.Chinese)
                    return cn;
                else
                    return en;
            }
            else
                if (II.LanguageID == LanguageID.Chinese)
                    return cn;
                else
                    return en;
        }

        private void bt_Open_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.RootFolder = System.Environment.SpecialFolder.MyComputer;
            DialogResult dr = fbd.ShowDialog();
            if (dr == DialogResult.OK)
            {
                // The fixed studio subfolder and App_Dir are always appended to the chosen folder.
                // Picking a drive root such as "D:\" yields a doubled backslash, which the Replace
                // below collapses to one.
                tB_DIR.Text = fbd.SelectedPath + "\\CoSpaceRobot Studio\\" + II.App_Dir;                
                tB_DIR.Text = tB_DIR.Text.Replace("\\\\CoSpaceRobot Studio\\", "\\CoSpaceRobot Studio\\");
                II.CSRS_Dir=tB_DIR.Text;
                // The target folder changed, so the system info is reloaded from that folder's
                // sys.GPS.
                LoadDSI();
            }
        }

        private void FindCSRS()
        {
            // Default target on drive C; the user can change it with bt_Open_Click.
            II.CSRS_Dir= "C:\\CoSpaceRobot Studio\\" + II.App_Dir;
            tB_DIR.Text = II.CSRS_Dir;
        }

        private void bt_EXIT_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private Install_Log log = new Install_Log();
        private void bt_Install_Click(object sender, EventArgs e)
        {
            try
            {
                // Rejects an empty path or any path shorter than 12 characters before anything is
                // created or started.
                if (tB_DIR.Text == null || tB_DIR.Text.Length < 12)
                {
                    MessageBox.Show(Get("The folder of CoSpace Robot Studio is not correct!","CoSpace Robot Studio目录不正确"));
                    bInstallSuc = false;
                    return;
                }
                Directory.CreateDirectory(tB_DIR.Text);
                // CheckLanguageAndRecordMap may prompt, delete map folders, or refuse. On false the
                // form stays as it was.
                if (!CheckLanguageAndRecordMap())
                    return;

                label2.Text = Get("Installing : It may take several minutes! ", "正在安装，可能需要几分钟！");
                // Moves the label to the left margin and shrinks its font so the longer progress
                // text fits.
                label2.Location = new System.Drawing.Point(12, label2.Location.Y);
                label2.Font = new System.Drawing.Font(label2.Font.FontFamily, 9);

                // Widens the box, which now shows the file being copied, into the space freed by
                // the hidden Open button.
                tB_DIR.Size = new System.Drawing.Size(682, tB_DIR.Height);
                tB_DIR.TextAlign = HorizontalAlignment.Left;


                // Hiding the buttons keeps the user from closing the form or starting a second
                // install while the worker runs.
                bt_EXIT.Visible = false;
                bt_Install.Visible = false;
                bt_Open.Visible = false;

                InstallThread = new Thread(new ThreadStart(Install));
                InstallThread.Start();
                // Starts polling at the designer's 32 ms interval; timer1_Tick takes over from
                // here until the thread ends.
                timer1.Enabled = true;
            }
            catch (Exception ecp)
            {
                MessageBox.Show(ecp.ToString());
            }

        }


        private void LoadDSI()
        {
            // sys.GPS lives in the MapLib folder under AppFLD, which is created below if missing,
            // so Install can always save there.
            gps_fn = II.CSRS_Dir + AppFLD + "\\MapLib\\sys.GPS";

            if (!Directory.Exists(II.CSRS_Dir + AppFLD))
            {
                Directory.CreateDirectory(II.CSRS_Dir + AppFLD);
                Directory.CreateDirectory(II.CSRS_Dir + AppFLD + "\\MapLib");
            }
            else
                if (!Directory.Exists(II.CSRS_Dir + AppFLD + "\\MapLib")) Directory.CreateDirectory(II.CSRS_Dir + AppFLD + "\\MapLib");


            DefaultSysInfo dsi = null;

            if (File.Exists(gps_fn))
            {
                // ReadSysInfo returns null on any read or parse error, which falls through to the
                // default below.
                dsi = ReadSysInfo(gps_fn);
            }
            if (dsi == null)
            {
                dsi = new DefaultSysInfo();
                // A missing or unreadable sys.GPS takes its language from the installer file name.
                dsi.CoreLanID = Setup_Lan;
            }
            defSysInfo = dsi;
        }
 
        /// <summary>
        /// Empties the folder but keeps the folder itself. A file or subfolder that fails to delete
        /// is skipped silently, and only a failure to list the contents is shown.
        /// </summary>
        private static void DeleteDirectory(string target_dir)
        {
            try
            {
                if (!Directory.Exists(target_dir)) return;
                DirectoryInfo dirs = new DirectoryInfo(target_dir);
                foreach (FileInfo f in dirs.GetFiles())

                    try { f.Delete(); }
                    catch { }


                foreach (DirectoryInfo di in dirs.GetDirectories())
                    try { di.Delete(true); }
                    catch { }

            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Returns false to cancel the install. cur_dsi is the same object as defSysInfo, so every
        /// change here is what Install later saves.
        /// </summary>
        private Boolean CheckLanguageAndRecordMap()
        {  
            DefaultSysInfo cur_dsi = defSysInfo;
            // A platform install may switch the language of the whole folder.
            if (!II.bMap)
            {
                if (cur_dsi.CoreLanID != II.LanguageID)
                {
                    // Any answer other than Yes, including Cancel, stops the install before
                    // anything is deleted.
                    if (MessageBox.Show(Get("The language of the platform to be insalled is different from the current platform.\r\n" +
                            "If continue, all intsalled packages will be removed!\r\n\r" +
                            "CONTINUE?",
                            "即将安装平台与当前平台语言不一致。\r\n" +
                            "如果继续，将会删除当前平台的所有地图包。\r\n\r\n" +
                            "是否继续？"),Get("Confirm","确认"),
                           MessageBoxButtons.YesNoCancel) != DialogResult.Yes)
                        return false;
                    // Clears the map library, map binaries and help of the old language before the
                    // new platform is copied.
                    DeleteDirectory(II.CSRS_Dir  +"\\ADC\\MapLib");
                    DeleteDirectory(II.CSRS_Dir  +"\\ADC\\Bin\\CSRS_Map");
                    DeleteDirectory(II.CSRS_Dir  +"\\ADC\\Sys\\Help");
                }
                cur_dsi.CoreLanID = II.LanguageID;              
            }
            else
            {
                // A map package cannot change the language. It is refused on a mismatch, unless
                // the package has no language of its own.
                if (cur_dsi.CoreLanID != II.LanguageID && II.LanguageID != LanguageID.None)
                {
                    MessageBox.Show(Get("The language of the package to be insalled is different from the current platform!\r\n",
                                  "即将安装的地图包与当前平台语言不一致！"));
                    return false;
                }
            }

            //record,replace
            // The MapID is filed under this package's AppID; None has no slot in MapIDs.
            if (II.AppID != GP_AppID.None)
                cur_dsi.MapIDs[(int)II.AppID] = II.MapID;

            // Records the last installed AppID, even when it is None.
            cur_dsi.AppID = II.AppID;

            return true;
        }


 
        /// <summary>
        /// Written by the worker thread, and read by timer1_Tick, which shows it in tB_DIR.
        /// </summary>
        private string cur_File = "";
        /// <summary>
        /// Any failing step sets this to false and it is never reset. The timer reads it after the
        /// thread ends to choose the message.
        /// </summary>
        private Boolean bInstallSuc = true;
        /// <summary>
        /// Runs on InstallThread. Shortcuts are only made for platform installs. The system info is
        /// saved last, after the copy.
        /// </summary>
        private void Install()
        {
            if (!II.bMap)
            {
                CreateDesktopShortCut_CSD();
            }

            CopyPlatform();
            ObjectXMLSerializer<DefaultSysInfo>.Save(defSysInfo, gps_fn);
        }

        private void CopyFile(string source, string target)
        {
            // A missing source is skipped without error.
            if (!File.Exists(source)) return;
            // Setting only Archive clears ReadOnly and other attributes, so the overwriting
            // File.Copy below does not fail on a read-only target.
            if (File.Exists(target))
                File.SetAttributes(target, System.IO.FileAttributes.Archive);
            File.Copy(source, target, true);
            cur_File = target;
        }

        private void CopyDirectory(string Root_DIR)
        {
            DirectoryInfo di = new DirectoryInfo(Root_DIR);
            // Paths are mapped by plain string replacement, so a source root of "X:\Src" maps
            // "X:\Src\a.txt" to II.CSRS_Dir + "\a.txt".
            SourceDIR = di.FullName;
            FileInfo[] files = di.GetFiles("*.*");
            foreach (FileInfo fi in files)
            {
                string tfile = fi.FullName.Replace(SourceDIR, II.CSRS_Dir);
                // Only files that did not exist before are added to the log; overwritten files are
                // not.
                if(!File.Exists(tfile))
                    log.files.Add(tfile);
                CopyFile(fi.FullName, tfile);
            }
            DirectoryInfo[] dirs = di.GetDirectories();
            if (dirs == null || dirs.Count() < 1) return;
            foreach (DirectoryInfo dirf in dirs)
                CopySubDIR(dirf);
        }

        /// <summary>
        /// Works like CopyDirectory, but creates the target folder first, and recurses through
        /// every level below.
        /// </summary>
        private void CopySubDIR(DirectoryInfo di)
        {
            Directory.CreateDirectory(di.FullName.Replace(SourceDIR, II.CSRS_Dir));

            FileInfo[] files = di.GetFiles("*.*");
            foreach (FileInfo fi in files)
            {
                string tfile = fi.FullName.Replace(SourceDIR, II.CSRS_Dir);
                if (!File.Exists(tfile))
                    log.files.Add(tfile);
                CopyFile(fi.FullName, tfile);                
            }
            DirectoryInfo[] dirs = di.GetDirectories();
            if (dirs == null || dirs.Count() < 1) return;
            foreach (DirectoryInfo dirf in dirs)
                CopySubDIR(dirf);
        }


        //---------------------SHORTCUT--------------------------------------
        private void CreateDesktopShortCut_CSD()
        {
            // Creates the same shortcut twice, first on the desktop and then in a Start Menu
            // Programs subfolder, and logs each link and the menu folder.
            string DesktopDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
  
            WshShell = new IWshRuntimeLibrary.WshShellClass();
            IWshRuntimeLibrary.IWshShortcut MyShortcut;  
            MyShortcut = (IWshRuntimeLibrary.IWshShortcut)WshShell.CreateShortcut(DesktopDir + II.InstallLinkName);
            log.files.Add(DesktopDir + II.InstallLinkName);
            // The target exe path is fixed under "\ADC\Bin", while the icon path comes from the
            // settings through IconFile.
            MyShortcut.TargetPath = II.CSRS_Dir  + "\\ADC\\Bin\\CLR.ADC.exe";            
            MyShortcut.WorkingDirectory = II.CSRS_Dir + "\\ADC\\Bin\\";
            MyShortcut.Description = II.Decription;
            MyShortcut.IconLocation = II.CSRS_Dir + II.IconFile;
            MyShortcut.Save();

            DesktopDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.StartMenu);
            DesktopDir = DesktopDir + "\\Programs\\" + II.StartMenuDirectory;

            // Ensures the Programs subfolder exists before the second shortcut is saved into it.
            System.IO.Directory.CreateDirectory(DesktopDir);
            log.menu = DesktopDir;
            MyShortcut = (IWshRuntimeLibrary.IWshShortcut)WshShell.CreateShortcut(DesktopDir + II.InstallLinkName);
            log.files.Add(DesktopDir + II.InstallLinkName);
            MyShortcut.TargetPath = II.CSRS_Dir + "\\ADC\\Bin\\CLR.ADC.exe";            
            MyShortcut.WorkingDirectory = II.CSRS_Dir + "\\ADC\\Bin\\";
            MyShortcut.Description = II.Decription;
            MyShortcut.IconLocation = II.CSRS_Dir  + II.IconFile;
            MyShortcut.Save();
        }

        
        //---------------Extract--------------------
        private Boolean InnerUnZip(string file)
        {
            cur_File = file;

            // A false return marks the whole install as failed, but extraction of the other
            // archives still goes on.
            if (!CS.Archive.Archive.UnzipFolder( II.CSRS_Dir , cur_File))
            {
                bInstallSuc = false;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Copies depth first: subfolders are created and filled before the files at this level,
        /// and existing files are overwritten. cur_File is updated for each file for the progress
        /// display.
        /// </summary>
        public void CopyFolder(DirectoryInfo source, DirectoryInfo target)
        {
            foreach (DirectoryInfo dir in source.GetDirectories())
                CopyFolder(dir, target.CreateSubdirectory(dir.Name));
            foreach (FileInfo file in source.GetFiles())
            {
                cur_File = Path.Combine(target.FullName, file.Name);
                file.CopyTo(cur_File, true); 
            }
        }

        private void CopyPlatform()
        {
            try
            {
                // The archives are extracted in this order when present; any one that is missing
                // is skipped.
                String cur_dir = AppDomain.CurrentDomain.BaseDirectory;
                if (File.Exists(cur_dir + "CS.dat"))
                 InnerUnZip(cur_dir +"CS.dat");
                if (File.Exists(cur_dir + "Store.dat"))
                 InnerUnZip(cur_dir+"Store.dat");
                if (File.Exists(cur_dir + "BIN.dat"))
                    InnerUnZip(cur_dir + "BIN.dat");
                if (File.Exists(cur_dir + "CSR.dat"))
                    InnerUnZip(cur_dir + "CSR.dat");

              
                DirectoryInfo source = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\DATA");
                DirectoryInfo target = new DirectoryInfo(II.CSRS_Dir);
                // DATA is copied after extraction, so its files overwrite any extracted file with
                // the same path.
                CopyFolder(source, target);
                
                // The language-specific Bin folder is copied last so its files win over all
                // earlier ones; a package with LanguageID None gets neither.
                if (II.LanguageID == LanguageID.English)
                    if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Bin_EN"))
                    {
                        source = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\Bin_EN");
                        target = new DirectoryInfo( II.CSRS_Dir);
                        CopyFolder(source, target);
                    }
                if (II.LanguageID == LanguageID.Chinese)
                    if (Directory.Exists(AppDomain.CurrentDomain.BaseDirectory + "\\Bin_CN"))
                    {
                        source = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory + "\\Bin_CN");
                        target = new DirectoryInfo(II.CSRS_Dir);
                        CopyFolder(source, target);
                    }                              
            }
            catch (Exception e)
            {
                // An exception stops the remaining copy steps and marks the install as failed.
                bInstallSuc = false;
                MessageBox.Show("CopyPlatform : " + e.Message);
            }
        }
        

        public Setup()
        {
            InitializeComponent();
        }

        private void Setup_Load(object sender, EventArgs e)
        {
            try
            {
                II.Decription = "AAT&L";
             
                // Cuts the first 5 and last 4 characters of the exe name. For example,
                // "Setup_CN.exe" (12 characters) gives "_CN", so the file read is
                // "install_CN.xml". A name of 9 or fewer characters gives "install.xml".
                string appName = AppDomain.CurrentDomain.FriendlyName;
                if (appName.Length > 9)
                {
                    appName = appName.Substring(5, appName.Length - 9);
                }
                else appName = "";

                string configFile = AppDomain.CurrentDomain.BaseDirectory + "install" + appName + ".xml";
                // Checks the full path, so "CN" anywhere in the base directory also selects
                // Chinese.
                if (configFile.Contains("CN"))
                    Setup_Lan = LanguageID.Chinese;


                if (!File.Exists(configFile))
                {
                    MessageBox.Show(Get("Install Infomation Error","安装信息错误！"));
                    // Without a settings file the installer kills its own process.
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
                II = ObjectXMLSerializer<InstallInfo>.Load(configFile);
                // Must follow loading II, because the default path uses II.App_Dir; LoadDSI in
                // turn needs II.CSRS_Dir.
                this.FindCSRS();
                LoadDSI();

                this.Text = Get("Install ","安装") + II.Decription;
                label2.Text = Get("Select CoSpaceRobot Studio Folder", "选择酷思倍机器人工作室目录");
                bt_EXIT.Text = Get("Exit", "退出");
                bt_Install.Text = Get("Install", "安装");
                bt_Uninsatall.Text = Get("Uninstall", "卸载");
                bt_Open.Text = Get("Open", "打开");


                bt_Uninsatall.Visible = false;
            }
            catch(Exception exp)
            {
                MessageBox.Show(exp.Message);
            }
        }

        private void bt_UnInstall_Click(object sender, EventArgs e)
        {
        }


        private void timer1_Tick(object sender, EventArgs e)
        {
            // The timer does nothing until Install has created the thread.
            if (InstallThread == null) return;

            if (InstallThread.IsAlive)
            {                
                tB_DIR.Text = cur_File;
            }
            else
            {
                // A very long interval keeps further ticks from firing while the modal message box
                // below is open.
                timer1.Interval = 1000000;
                if (bInstallSuc)
                {
                    MessageBox.Show(this, Get("Installed Successfully!",
                                "安装成功！"));
                }
                else
                {
                    MessageBox.Show(this, Get("Installed Unsuccessfully!", "安装失败！"));
                }
                // The form closes after either result.
                this.Close();
            }
        }

        private void bt_Uninsatall_Click(object sender, EventArgs e)
        {
            bt_UnInstall_Click(sender, e);
        }

        /// <summary>
        /// Any exception yields null, so a missing or corrupt file reads as "no system info".
        /// </summary>
        public DefaultSysInfo ReadSysInfo(string file)
        {
            try
            {
                return ObjectXMLSerializer<DefaultSysInfo>.Load(file);
            }
            catch
            {
                return null;
            }
        }
    }
}
