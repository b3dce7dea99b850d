/*
 * Tests run one at a time, as the assembly attribute below sets, because every test writes the
 * same package files beside the test assembly. Each test writes install.xml with Package, adds any
 * archives or folders, starts Setup and clicks its buttons through Answer, whose timer replies to
 * each modal dialog. Results are read back from the installed files, the shortcut files and
 * sys.GPS, and Dispose deletes what a test wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using VSS_Setup;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the installer's form as a user would. The package (install.xml, DATA, *.dat, Bin_EN,
/// Bin_CN) sits where Setup looks for it, beside the test assembly, and the install folder is
/// picked in the folder dialog: the home folder, under a studio folder of each test's own.
/// </summary>
public class SetupTests : IDisposable
{
    static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
    /// <summary>
    /// A short name unique to each test instance, T followed by eight hex digits, used as App_Dir,
    /// start menu folder and link name and, with an M in front, as the map ID.
    /// </summary>
    readonly string appDir = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
    readonly List<Form> forms = new List<Form>();

    /// <summary>
    /// Folder is where Setup installs once StartIn picks the home folder; Gps reads sys.GPS under
    /// it.
    /// </summary>
    string Folder => Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/CoSpaceRobot Studio/" + appDir;
    string DesktopLink => Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/" + appDir + ".lnk";
    string MenuDir => Environment.GetFolderPath(Environment.SpecialFolder.StartMenu) + "\\Programs\\" + appDir;

    void Package(bool bMap, Setup.LanguageID lan, Setup.GP_AppID appID = Setup.GP_AppID.KS2)
    {
        // bMap true makes a map package and false a platform package; App_Dir fixes the install
        // subfolder, and MapID is the ID that an install records in sys.GPS.
        var ii = new Setup.InstallInfo { App_Dir = appDir, bMap = bMap, LanguageID = lan, AppID = appID, MapID = "M" + appDir,
            Decription = "Test package", StartMenuDirectory = appDir, InstallLinkName = "\\" + appDir + ".lnk" };
        ObjectXMLSerializer<Setup.InstallInfo>.Save(ii, Base + "install.xml");
        // Every install copies DATA, so a.txt shows up in the install folder's ADC/Bin whenever
        // the data copy ran.
        Put(Base + "/DATA/ADC/Bin/a.txt", "data");
    }

    static void Put(string file, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    static void Zip(string file, string entry, string text)
    {
        // The writer is disposed before the archive, inner using first, so the entry's text is
        // flushed before the zip is finished.
        using (var zip = ZipFile.Open(file, ZipArchiveMode.Create))
        using (var w = new StreamWriter(zip.CreateEntry(entry).Open()))
            w.Write(text);
    }

    Setup.DefaultSysInfo Gps(Setup.DefaultSysInfo save = null)
    {
        string file = Folder + "/ADC/MapLib/sys.GPS";
        // With no argument, sys.GPS is read from the install folder; with one, it is written there
        // first, as the setting of a platform that is already installed.
        if (save == null)
            return ObjectXMLSerializer<Setup.DefaultSysInfo>.Load(file);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        ObjectXMLSerializer<Setup.DefaultSysInfo>.Save(save, file);
        return save;
    }

    Setup Start()
    {
        var form = new Setup();
        forms.Add(form);
        // Show rather than ShowDialog, so the test keeps running and clicks the buttons itself;
        // forms left open are disposed in Dispose.
        form.Show();
        return form;
    }

    /// <summary>Starts the form, then picks the test's folder with Open.</summary>
    Setup StartIn()
    {
        var form = Start();
        // Open must show exactly one dialog, a folder dialog, answered with the home folder.
        Assert.Equal(new[] { "folder" }, Answer(DialogResult.OK, () => Click(form, "bt_Open")));
        return form;
    }

    /// <summary>
    /// PerformClick runs the button's Click handler before returning, so any modal dialog the
    /// handler opens is answered by Answer's timer in the meantime.
    /// </summary>
    static void Click(Form form, string button) => ((Button)form.Controls[button]).PerformClick();

    /// <summary>
    /// Runs act, and then pumps messages until done holds, while a timer answers each dialog that
    /// opens: a folder dialog picks the home folder, a message box gets answer. Returns the texts
    /// of the message boxes, "folder" for a folder dialog.
    /// </summary>
    static List<string> Answer(DialogResult answer, Action act, Func<Boolean> done = null)
    {
        var seen = new List<string>();
        // The timer belongs to this thread: its Tick fires from whichever message loop is pumping,
        // including the loop of a modal dialog that act is blocked in.
        var timer = new Timer { Interval = 50 };
        timer.Tick += (s, e) =>
        {
            Form[] open;
            // The open form list may change while it is being copied; such a tick is skipped and
            // the next one tries again.
            try { open = Application.OpenForms.Cast<Form>().ToArray(); }
            catch (InvalidOperationException) { return; }
            // Tag marks a dialog as handled, so each is answered once even though the timer keeps
            // firing while it is open.
            foreach (Form f in open.Where(f => f.Modal && f.Tag == null))
            {
                f.Tag = seen;
                // The reply is posted to the dialog rather than run in the tick, so it runs from
                // the dialog's own message loop.
                f.BeginInvoke((MethodInvoker)(() => Reply(f, answer, seen)));
            }
        };
        timer.Start();
        try
        {
            act();
            var until = DateTime.Now.AddSeconds(60);
            // With done given, messages are pumped for up to 60 seconds until it holds, since the
            // install runs on another thread; without it, act's return ends the wait.
            while (done != null && !done() && DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(done == null || done(), "timed out");
        }
        finally
        {
            // The timer is disposed even when act or the assert throws, so it cannot answer the
            // dialogs of a later test.
            timer.Dispose();
        }
        return seen;
    }

    static void Reply(Form dialog, DialogResult answer, List<string> seen)
    {
        // A folder dialog is told apart from a message box by its TreeView.
        var tree = All(dialog).OfType<TreeView>().FirstOrDefault();
        if (tree != null)
        {
            lock (seen) seen.Add("folder");
            // The Personal node is looked for among the children of the tree's first root; First
            // throws if it is absent.
            tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "Personal");
            All(dialog).OfType<Button>().First(b => b.Text == "OK").PerformClick();
            return;
        }
        // The message box text is read from its private field msgbox_text; where no such field
        // exists GetField gives null and the next line throws.
        var text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
        lock (seen) seen.Add((string)text.GetValue(dialog));
        // Setting DialogResult on a modal form closes it with that answer.
        dialog.DialogResult = answer;
    }

    /// <summary>
    /// Every control under c, depth first, with each control before its children.
    /// </summary>
    static IEnumerable<Control> All(Control c) =>
        c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));

    /// <summary>
    /// Reads a private instance field of Setup by name, such as II or InstallThread.
    /// </summary>
    static T Field<T>(Setup form, string name) =>
        (T)typeof(Setup).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    public void Dispose()
    {
        foreach (var f in forms.Where(f => !f.IsDisposed))
            f.Dispose();
        // File.Delete does not throw for a file that is absent in a folder that exists;
        // Directory.Delete does throw for a folder that is absent, hence the Exists test below.
        foreach (var file in new[] { Base + "install.xml", Base + "CS.dat", Base + "Store.dat", DesktopLink })
            File.Delete(file);
        foreach (var dir in new[] { Base + "/DATA", Base + "/Bin_EN", Base + "/Bin_CN", Folder, MenuDir })
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    // ---------------- what a user does ----------------

    [Fact]
    public void Start_ShowsTheTextsInThePackageLanguageAndTheDefaultFolder()
    {
        Package(true, Setup.LanguageID.Chinese);
        var form = Start();
        Assert.Equal("安装Test package", form.Text);
        Assert.Equal("安装", form.Controls["bt_Install"].Text);
        // Before any pick the folder is C:\CoSpaceRobot Studio\ plus App_Dir, and the title is the
        // Install button's word followed by Decription.
        Assert.Equal("C:\\CoSpaceRobot Studio\\" + appDir, form.Controls["tB_DIR"].Text);
    }

    [Fact]
    public void Open_PickedFolderBecomesTheInstallFolder()
    {
        Package(true, Setup.LanguageID.English);
        var form = StartIn();
        string home = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
        // The picked home folder gets \CoSpaceRobot Studio\ and App_Dir added, and the same path
        // is stored in II.CSRS_Dir.
        Assert.Equal(home + "\\CoSpaceRobot Studio\\" + appDir, form.Controls["tB_DIR"].Text);
        Assert.Equal(form.Controls["tB_DIR"].Text, Field<Setup.InstallInfo>(form, "II").CSRS_Dir);
    }

    [Fact]
    public void Install_PlatformPackage_UnzipsCopiesLinksAndRecordsTheMap()
    {
        Package(false, Setup.LanguageID.English, Setup.GP_AppID.KCP);
        Zip(Base + "CS.dat", "ADC/Sys/sys.txt", "from archive");
        Put(Base + "/DATA/ADC/Bin/lang.txt", "data");
        // DATA and Bin_EN both hold lang.txt. The English result shows the language folder is
        // copied after DATA and over it, and Bin_CN is not used for an English package.
        Put(Base + "/Bin_EN/ADC/Bin/lang.txt", "english");
        Put(Base + "/Bin_CN/ADC/Bin/lang.txt", "chinese");
        // An older sys.txt already in the install folder must be overwritten by the one in CS.dat.
        Put(Folder + "/ADC/Sys/sys.txt", "old");
        var form = StartIn();
        string dir = form.Controls["tB_DIR"].Text;

        // The install ends by closing the form, so IsDisposed marks when it is done; the only
        // message box is the success message.
        var shown = Answer(DialogResult.OK, () => Click(form, "bt_Install"), () => form.IsDisposed);

        Assert.Equal(new[] { "Installed Successfully!" }, shown);
        Assert.Equal("from archive", File.ReadAllText(Folder + "/ADC/Sys/sys.txt"));
        Assert.Equal("data", File.ReadAllText(Folder + "/ADC/Bin/a.txt"));
        Assert.Equal("english", File.ReadAllText(Folder + "/ADC/Bin/lang.txt"));
        // The shortcut files hold name=value lines; both links point at ADC\Bin\CLR.ADC.exe under
        // the picked folder.
        Assert.Contains("TargetPath=" + dir + "\\ADC\\Bin\\CLR.ADC.exe", File.ReadAllLines(DesktopLink));
        Assert.Contains("TargetPath=" + dir + "\\ADC\\Bin\\CLR.ADC.exe", File.ReadAllLines(MenuDir + "\\" + appDir + ".lnk"));
        var gps = Gps();
        Assert.Equal(Setup.LanguageID.English, gps.CoreLanID);
        Assert.Equal(Setup.GP_AppID.KCP, gps.AppID);
        Assert.Equal(new[] { null, null, null, null, "M" + appDir, null }, gps.MapIDs);
    }

    [Fact]
    public void Exit_ClosesTheForm()
    {
        Package(true, Setup.LanguageID.English);
        var form = Start();
        // Exit disposes the form before PerformClick returns.
        Click(form, "bt_EXIT");
        Assert.True(form.IsDisposed);
    }

    // ---------------- the rules underneath ----------------

    [Fact]
    public void Install_RefusesAFolderShorterThan12Characters()
    {
        Package(true, Setup.LanguageID.English);
        var form = Start();
        // /tmp/short has 10 characters, under the 12 that Install requires, so it is refused
        // before any install thread exists.
        form.Controls["tB_DIR"].Text = "/tmp/short";
        var shown = Answer(DialogResult.OK, () => Click(form, "bt_Install"));
        Assert.Equal(new[] { "The folder of CoSpace Robot Studio is not correct!" }, shown);
        Assert.Null(Field<System.Threading.Thread>(form, "InstallThread"));
    }

    [Fact]
    public void MapPackage_OfAnotherLanguageThanThePlatform_IsRefused()
    {
        Package(true, Setup.LanguageID.Chinese);
        // A platform already in English, recorded in sys.GPS before the form starts.
        Gps(new Setup.DefaultSysInfo { CoreLanID = Setup.LanguageID.English });
        var form = StartIn();
        var shown = Answer(DialogResult.OK, () => Click(form, "bt_Install"));
        Assert.Equal(new[] { "即将安装的地图包与当前平台语言不一致！" }, shown);
        Assert.Null(Field<System.Threading.Thread>(form, "InstallThread"));
        // The refusal leaves sys.GPS as it was: no map is recorded.
        Assert.Null(Gps().MapIDs[0]);
    }

    [Fact]
    public void MapPackage_WithoutLanguage_IsFiledUnderItsOwnAppID_AndCopiesNoLanguageFolder()
    {
        // A map package with LanguageID None fits any platform language, so the Chinese platform
        // is not refused.
        Package(true, Setup.LanguageID.None, Setup.GP_AppID.KCS);
        Put(Base + "/Bin_EN/ADC/Bin/lang.txt", "english");
        Put(Base + "/Bin_CN/ADC/Bin/lang.txt", "chinese");
        Gps(new Setup.DefaultSysInfo { CoreLanID = Setup.LanguageID.Chinese, AppID = Setup.GP_AppID.KSP });
        var form = StartIn();

        var shown = Answer(DialogResult.OK, () => Click(form, "bt_Install"), () => form.IsDisposed);

        Assert.Equal(new[] { "Installed Successfully!" }, shown);
        var gps = Gps();
        Assert.Equal(Setup.LanguageID.Chinese, gps.CoreLanID);
        // The map goes into the slot of the package's own AppID, KCS, not into that of the
        // platform's KSP, and AppID itself becomes KCS.
        Assert.Equal("M" + appDir, gps.MapIDs[(int)Setup.GP_AppID.KCS]);
        Assert.Null(gps.MapIDs[(int)Setup.GP_AppID.KSP]);
        Assert.Equal(Setup.GP_AppID.KCS, gps.AppID);
        // No language folder is copied and, for a map package, no desktop link is made.
        Assert.False(File.Exists(Folder + "/ADC/Bin/lang.txt"));
        Assert.False(File.Exists(DesktopLink));
    }

    [Fact]
    public void UnreadableSysGps_StartsAfresh_AndAPackageWithoutAppID_FilesNoMap()
    {
        Package(true, Setup.LanguageID.English, Setup.GP_AppID.None);
        // sys.GPS exists but is not XML; the install must replace it rather than fail.
        Put(Folder + "/ADC/MapLib/sys.GPS", "not xml");
        var form = StartIn();
        Assert.Equal(new[] { "Installed Successfully!" }, Answer(DialogResult.OK, () => Click(form, "bt_Install"), () => form.IsDisposed));
        Assert.Equal(Setup.GP_AppID.None, Gps().AppID);
        // With AppID None no map slot is filled.
        Assert.All(Gps().MapIDs, Assert.Null);

        // A second install into the same folder, now with AppID KSS, reads the sys.GPS the first
        // one saved and fills the KSS slot.
        Package(true, Setup.LanguageID.English, Setup.GP_AppID.KSS);
        form = StartIn();
        Assert.Equal(new[] { "Installed Successfully!" }, Answer(DialogResult.OK, () => Click(form, "bt_Install"), () => form.IsDisposed));
        Assert.Equal("M" + appDir, Gps().MapIDs[(int)Setup.GP_AppID.KSS]);
    }

    [Fact]
    public void PlatformPackage_OfAnotherLanguage_RemovesTheMapsOnlyWhenConfirmed()
    {
        Package(false, Setup.LanguageID.Chinese);
        Put(Base + "/DATA/ADC/Bin/lang.txt", "data");
        Put(Base + "/Bin_CN/ADC/Bin/lang.txt", "chinese");
        Gps(new Setup.DefaultSysInfo { CoreLanID = Setup.LanguageID.English });
        Put(Folder + "/ADC/MapLib/PP1/map.txt", "map");
        Put(Folder + "/ADC/Bin/CSRS_Map/map.dll", "map");
        // Asked in Chinese because the package's language is Chinese; the later success message is
        // Chinese too.
        string question = "即将安装平台与当前平台语言不一致。\r\n如果继续，将会删除当前平台的所有地图包。\r\n\r\n是否继续？";

        var form = StartIn();
        // Answering No stops the install: no thread starts and the maps stay.
        Assert.Equal(new[] { question }, Answer(DialogResult.No, () => Click(form, "bt_Install")));
        Assert.Null(Field<System.Threading.Thread>(form, "InstallThread"));
        Assert.True(File.Exists(Folder + "/ADC/MapLib/PP1/map.txt"));

        form = StartIn();
        // Answering Yes deletes every map, both under ADC/MapLib and in ADC/Bin/CSRS_Map, copies
        // Bin_CN and sets the platform language to Chinese.
        var shown = Answer(DialogResult.Yes, () => Click(form, "bt_Install"), () => form.IsDisposed);
        Assert.Equal(new[] { question, "安装成功！" }, shown);
        Assert.False(Directory.Exists(Folder + "/ADC/MapLib/PP1"));
        Assert.False(File.Exists(Folder + "/ADC/Bin/CSRS_Map/map.dll"));
        Assert.Equal("chinese", File.ReadAllText(Folder + "/ADC/Bin/lang.txt"));
        Assert.Equal(Setup.LanguageID.Chinese, Gps().CoreLanID);
    }

    [Fact]
    public void UnreadableArchive_FailsTheInstall_ButTheLaterArchivesAndDataAreStillCopied()
    {
        Package(true, Setup.LanguageID.English);
        // CS.dat is not a zip, so its unzip fails, yet the install goes on with Store.dat and
        // DATA, and only the final message reports the failure.
        File.WriteAllText(Base + "CS.dat", "not a zip");
        Zip(Base + "Store.dat", "ADC/Store/s.txt", "store");
        var form = StartIn();

        var shown = Answer(DialogResult.OK, () => Click(form, "bt_Install"), () => form.IsDisposed);

        Assert.Equal(new[] { "Installed Unsuccessfully!" }, shown);
        Assert.Equal("store", File.ReadAllText(Folder + "/ADC/Store/s.txt"));
        Assert.Equal("data", File.ReadAllText(Folder + "/ADC/Bin/a.txt"));
    }

    [Fact]
    public void MissingDataFolder_FailsTheInstall_AndSysGpsIsStillSaved()
    {
        Package(true, Setup.LanguageID.English);
        // Without DATA the copy fails with a message starting CopyPlatform : , followed by the
        // failure message; sys.GPS is still saved, with the map in the first slot.
        Directory.Delete(Base + "/DATA", true);
        var form = StartIn();

        var shown = Answer(DialogResult.OK, () => Click(form, "bt_Install"), () => form.IsDisposed);

        Assert.Equal(2, shown.Count);
        Assert.StartsWith("CopyPlatform : ", shown[0]);
        Assert.Equal("Installed Unsuccessfully!", shown[1]);
        Assert.Equal("M" + appDir, Gps().MapIDs[0]);
    }
}
