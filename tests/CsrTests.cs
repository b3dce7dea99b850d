/*
 * Builds a fresh six-pin board for every test and sets it as AI_Manager.AI, so each test starts
 * with an empty Nodes0. Node adds nodes to that shared AI, and Robot fills it with a six-node
 * program. The generator tests either compare the generated text directly or write the C file,
 * compile it with gcc from the PATH and run it, checking the emitted C tick by tick. The AILoader
 * tests check its answers while an AI is loaded and the fixed sentinels once none is.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using CSR;
using Xunit;

/// <summary>
/// The AI part: the state-machine model, the C program generator Module1 and AILoader. The test
/// robot has the sensors US_Front, Compass and Speed (in-out), and the actions WheelLeft,
/// WheelRight, LED_1 (Bool) and Speed.
/// </summary>
public unsafe class CsrTests : IDisposable
{
    /// <summary>
    /// A folder of its own for each test instance, named from a 32-hex-digit Guid, so tests writing
    /// robot.c or robot.xml never share files; Dispose deletes it with all its contents.
    /// </summary>
    readonly string dir = Path.Combine(Path.GetTempPath(), "csr" + Guid.NewGuid().ToString("N"));

    public CsrTests()
    {
        Directory.CreateDirectory(dir);
        var ai = new SM_AI { TeamName = "Testers" };
        ai.MB_Interface.InputPins.Add(Pin("US_Front", InOut.In, VariableType.Byte, 0, 255));
        ai.MB_Interface.InputPins.Add(Pin("Compass", InOut.In, VariableType.Int16, 0, 359));
        ai.MB_Interface.OutputPins.Add(Pin("WheelLeft", InOut.Out, VariableType.Int16, -100, 100));
        ai.MB_Interface.OutputPins.Add(Pin("WheelRight", InOut.Out, VariableType.Int16, -100, 100));
        ai.MB_Interface.OutputPins.Add(Pin("LED_1", InOut.Out, VariableType.Bool, 0, 1));
        ai.MB_Interface.InOutPins.Add(Pin("Speed", InOut.InOut, VariableType.Byte, 0, 10));
        // Assigned only after every pin is added, because the setter copies the pin lists at that
        // moment. This gives Sensors US_Front, Compass, Speed (indexes 0 to 2) and Actions
        // WheelLeft, WheelRight, LED_1, Speed (indexes 0 to 3), the indexes that Node's ranges and
        // the actuator tables below use.
        AI_Manager.AI = ai;
    }

    public void Dispose() => Directory.Delete(dir, true);

    static ParameterDesp Pin(string name, InOut io, VariableType type, int min, int max) =>
        new ParameterDesp { Name = name, bInOut = io, VarType = type, Min = min, Max = max };

    /// <summary>A node of Nodes0 made by Init, with the sensor ranges given as (index, min, max).</summary>
    static SM_Node Node(string name, int level, ACTION_TYPE type, TribotKeyAction key, int duration, params (int, int, int)[] ranges)
    {
        var node = new SM_Node { Name = name, Level = level };
        // Init runs against the current AI_Manager.AI, so it must follow the constructor. As the
        // model test shows, it gives one sensor range per sensor pin at that pin's full range, and
        // one actuator per action pin at that pin's Min.
        node.Init();
        node.State.Name = name;
        node.Action.type = type;
        node.Action.KeyAction = key;
        node.Action.Duration = duration;
        // Each tuple narrows one sensor: (0, 0, 10) limits US_Front to 0..10, and sensors not
        // named keep their full range.
        foreach (var (index, min, max) in ranges)
        {
            node.State.sensors[index].ValMin = min;
            node.State.sensors[index].ValMax = max;
        }
        // The node joins Nodes0 of the shared AI, where the generator and FindState look for it;
        // the return value only lets a caller set more fields.
        AI_Manager.AI.Nodes0.Add(node);
        return node;
    }

    /// <summary>Nodes on three levels, a Super node, a Non_Interrupt node and key actions.</summary>
    static void Robot()
    {
        Node("Near", 0, ACTION_TYPE.Super, TribotKeyAction.FindObject, 3, (0, 0, 10));
        var obstacle = Node("Obstacle", 0, ACTION_TYPE.Default, TribotKeyAction.None, 5, (0, 0, 30));
        // Values go by actuator index: WheelLeft -30, WheelRight 30, LED_1 1, and Speed -1, one
        // below Speed's Min of 0, which the generator skips, as the Actions test checks.
        obstacle.Action.actuators.ForEach(a => a.val = new[] { -30, 30, 1, -1 }[a.index]);
        Node("Turn", 1, ACTION_TYPE.Default, TribotKeyAction.TurnTo_180Deg, 0, (1, 0, 90));
        // Deep sits at level 2 under Turn (level 1), which sits under Obstacle; Teleport2 is 9, so
        // the generator writes Teleport = 9 - 7 = 2, which the first generator test finds.
        Node("Deep", 2, ACTION_TYPE.Default, TribotKeyAction.Teleport2, 0).State.Adv_State = "LoadedObjects > 0";
        // The exit state is found by name among Nodes0, so Wait leaves once Obstacle's state,
        // US_Front 0..30, holds.
        Node("Wait", 0, ACTION_TYPE.Non_Interrupt, TribotKeyAction.None, 0, (1, 180, 359)).Action.ExitState = "Obstacle";
        // End narrows no sensor, so its test is (1) and it is taken whenever no earlier node in
        // the if / else if chain matches.
        Node("End", 0, ACTION_TYPE.Default, TribotKeyAction.GameEnd, 2);
    }

    static string Gcc(string args)
    {
        var gcc = Process.Start(new ProcessStartInfo("gcc", args) { UseShellExecute = false, RedirectStandardError = true });
        // Standard error is read to its end before WaitForExit, so gcc cannot block on a full pipe
        // while the test waits for it to exit; a nonzero exit code fails the test with gcc's
        // messages.
        string errors = gcc.StandardError.ReadToEnd();
        gcc.WaitForExit();
        Assert.True(gcc.ExitCode == 0, errors);
        return errors;
    }

    // ---------------- what a user does ----------------

    [Fact]
    public void Generate_WritesTheCProgramOfASavedAI_ThatCompilesAsASharedLibrary()
    {
        Robot();
        string xml = Path.Combine(dir, "robot.xml"), c = Path.Combine(dir, "robot.c");
        using (var w = new StreamWriter(xml))
            new XmlSerializer(typeof(SM_AI)).Serialize(w, AI_Manager.AI);
        // The file is filled beforehand so the test can see Main replace its contents rather than
        // add to them.
        File.WriteAllText(c, "old text, longer than nothing");
        // An empty AI replaces the built one, so the program can only come from what Main reads
        // back from the XML file.
        AI_Manager.AI = new SM_AI();

        Assert.Equal(0, Module1.Main(new[] { xml, c, "R1" }));

        string code = File.ReadAllText(c);
        Assert.StartsWith("// C program of robot R1", code);
        Assert.DoesNotContain("old text", code);
        Assert.Contains(" Teleport =2;", code);
        // Compiling with -shared -fPIC checks that the whole generated file is valid C that builds
        // as a shared library.
        Gcc("-shared -fPIC -o \"" + Path.Combine(dir, "robot.so") + "\" \"" + c + "\"");
    }

    [Fact]
    public void Generate_WithTooFewArguments_PrintsTheUsageLine()
    {
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(printed);
        // Console output is restored in finally, so a failing assert cannot leave later tests
        // writing into this StringWriter.
        try { Assert.Equal(1, Module1.Main(new[] { "robot.xml" })); }
        finally { Console.SetOut(console); }
        Assert.Equal("usage: CSR.exe <saved AI .xml> <C file to write> [RobotID]" + Environment.NewLine, printed.ToString());
    }

    [Fact]
    public void AILoader_DrivesALoadedAI_AndAnswersItsSentinelsAfterUnLoad()
    {
        string file = Path.Combine(dir, "robot.dll");
        // An empty file: the test needs only a path that exists for LoadAI to accept.
        File.WriteAllText(file, "");
        using (var loader = new AILoader())
        {
            Assert.True(loader.LoadAI(file));
            Assert.True(loader.SetGameID(2));
            Assert.Equal(2, loader.GetGameID());
            Assert.True(loader.SetTeamID(1));
            Assert.True(loader.SetSuperObj(10, 20, 3));
            Assert.Equal(0, loader.SetTask(4, 7, 1.5f, 2, 3, 90, 50, 1));
            Assert.Equal(4, loader.GetCurStep());
            loader.SetImgSize(640, 480);
            Assert.Equal(0, loader.LoadPy(5));
            // The debug text lists every value set above in the order GameID, TeamID, Py,
            // SuperObj, Task, Img; 1.5f prints as 1.5 and the other floats as whole numbers.
            Assert.Equal("GameID=2;TeamID=1;Py=5;SuperObj=10,20,3;Task=4,7,1.5,2,3,90,50,1;Img=640x480;", loader.GetDebugInfo());
            loader.UnLoadPy();
            Assert.Contains(";Py=-1;", loader.GetDebugInfo());
            Assert.Equal(0, loader.GetCurAction());
            Assert.False(loader.IsGameEnd());
            Assert.Equal(0, loader.GetTeleport());
            loader.UnLoadAI();
            // After UnLoadAI every call must answer as if nothing were loaded.
            AssertNoLoader(loader);
        }
        var disposed = new AILoader();
        Assert.True(disposed.LoadAI(file));
        disposed.Dispose();
        // Dispose also leads to the sentinels: GetGameID gives -1, and a second Dispose must not
        // throw.
        Assert.Equal(-1, disposed.GetGameID());
        disposed.Dispose();
    }

    [Fact]
    public void Model_InitGivesOneEntryPerPin_CloneIsDeep_AndASavedAIKeepsItsNodes()
    {
        var node = Node("N", 1, ACTION_TYPE.Default, TribotKeyAction.None, 4, (0, 5, 50));
        var state = new SM_State();
        state.Init();
        // Actuators start at each pin's Min (-100, -100, 0, 0) and sensors at each pin's full
        // range; the state made by its own Init is not narrowed.
        Assert.Equal(new[] { -100, -100, 0, 0 }, node.Action.actuators.Select(a => a.val));
        Assert.Equal(new[] { "0..255", "0..359", "0..10" }, state.sensors.Select(r => r.ValMin + ".." + r.ValMax));

        // Clone must copy the sensor ranges and actuators too, not share them, or the changes to
        // copy would show in node.
        var copy = node.Clone();
        copy.State.sensors[0].ValMin = 9;
        copy.Action.actuators[0].val = 9;
        Assert.Equal(5, node.State.sensors[0].ValMin);
        Assert.Equal(-100, node.Action.actuators[0].val);

        var serializer = new XmlSerializer(typeof(SM_AI));
        var xml = new StringWriter();
        serializer.Serialize(xml, AI_Manager.AI);
        // Single holds because the constructor left Nodes0 empty and only N was added.
        var back = ((SM_AI)serializer.Deserialize(new StringReader(xml.ToString()))).Nodes0.Single();
        Assert.Equal(new[] { "5..50", "0..359", "0..10" }, back.State.sensors.Select(r => r.ValMin + ".." + r.ValMax));
        Assert.Equal(new[] { 1, 4 }, new[] { back.Level, back.Action.Duration });
    }

    // ---------------- the rules underneath ----------------

    [Fact]
    public void GeneratedGame0_RunsSuperAndNonInterruptNodes_AndEndsTheGame()
    {
        Robot();
        string c = Path.Combine(dir, "robot.c"), run = Path.Combine(dir, "run"), harness = Path.Combine(dir, "harness.c");
        Module1.GenerateProgram(null, c, null, "R1");
        // Each argument is one tick: the inputs US_Front,Compass, then OnTimer; the debug line is printed.
        File.WriteAllText(harness, @"#include <stdio.h>
void SetDataAI(volatile int *packet, volatile int *AI_IN); void OnTimer(void); char *GetDebugInfo(void);
int main(int argc, char **argv)
{
    int in[2], packet[3];
    for (int i = 1; i < argc; i++) { sscanf(argv[i], ""%d,%d"", &in[0], &in[1]); SetDataAI(packet, in); OnTimer(); puts(GetDebugInfo()); }
    return 0;
}");
        Gcc("-o \"" + run + "\" \"" + harness + "\" \"" + c + "\"");
        // Trace: US_Front 5 matches Near (0..10). The next three ticks, 99,100, fall outside Near,
        // Obstacle and Wait, yet CurAction stays 1 while SuperDuration counts down. At 99,200,
        // Compass falls in Wait's 180..359. Then 20,200 meets Obstacle's US_Front 0..30, Wait's
        // exit state. The last two ticks, 99,100, fall through to End.
        var p = Process.Start(new ProcessStartInfo(run, "5,100 99,100 99,100 99,100 99,200 99,200 20,200 99,100 99,100")
            { UseShellExecute = false, RedirectStandardOutput = true });
        // puts ends each debug line with a newline, so nine arguments give nine lines.
        string[] ticks = p.StandardOutput.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        p.WaitForExit();

        Assert.Equal(9, ticks.Length);
        // The Super node runs its own counter; FindObject counts the object once, when it reaches 1.
        Assert.StartsWith("Duration=0;SuperDuration=3;bGameEnd=0;CurAction=1;CurGame=0;LoadedObjects=0;", ticks[0]);
        Assert.Contains("SuperDuration=1;bGameEnd=0;CurAction=1;CurGame=0;LoadedObjects=1;", ticks[2]);
        Assert.Contains("SuperDuration=0;bGameEnd=0;CurAction=1;CurGame=0;LoadedObjects=1;", ticks[3]);
        // The Non_Interrupt node holds Duration at 128 until its exit state (US_Front<=30) holds.
        Assert.StartsWith("Duration=128;SuperDuration=0;bGameEnd=0;CurAction=5;", ticks[5]);
        Assert.StartsWith("Duration=0;SuperDuration=0;bGameEnd=0;CurAction=5;", ticks[6]);
        // GameEnd ends the game on the last tick of its Duration.
        Assert.StartsWith("Duration=2;SuperDuration=0;bGameEnd=0;CurAction=6;", ticks[7]);
        Assert.StartsWith("Duration=0;SuperDuration=0;bGameEnd=1;CurAction=6;", ticks[8]);
    }

    [Fact]
    public void GenerateStateString_TestsTheNarrowedRanges_JoinedByAndOr_WithAdvStateOnlyWhenAsked()
    {
        var state = Node("S", 0, ACTION_TYPE.Default, TribotKeyAction.None, 0, (0, 10, 255), (1, 0, 90)).State;
        // Only narrowed ranges are written: US_Front 10..255 and Compass 0..90 each become
        // (name>=min && name<=max) and are joined by AndOr, while Speed at its full 0..10 is left
        // out.
        state.AndOr = "||";
        state.Adv_State = "Teleport == 0";
        Assert.Equal("((US_Front>=10 && US_Front<=255) || (Compass>=0 && Compass<=90) || (Teleport == 0))", state.GenerateStateString(true));
        Assert.Equal("((US_Front>=10 && US_Front<=255) || (Compass>=0 && Compass<=90))", state.GenerateStateString(false));
        // With nothing narrowed and no Adv_State the condition is (1), which always holds.
        Assert.Equal("(1)", Node("All", 0, ACTION_TYPE.Default, TribotKeyAction.None, 0).State.GenerateStateString(true));
    }

    [Fact]
    public void BuildTree_PutsEachNodeUnderTheLastNodeOneLevelUp()
    {
        // Levels 0,1,2,1,0,1: N3 (level 1) goes under N0, the last level-0 node before it, not
        // under N2; N5 goes under N4.
        var nodes = new[] { 0, 1, 2, 1, 0, 1 }.Select((level, i) => new SM_Node { Name = "N" + i, Level = level }).ToList();
        var root = new TreeNode();
        Module1.BuildTree(null, root, nodes);
        // shape is declared null first so the lambda can call itself for child nodes.
        Func<TreeNode, string> shape = null;
        shape = t => ((SM_Node)t.Tag).Name + (t.Nodes.Count == 0 ? "" : "(" + string.Join(",", t.Nodes.Cast<TreeNode>().Select(shape)) + ")");
        Assert.Equal("N0(N1(N2),N3),N4(N5)", string.Join(",", root.Nodes.Cast<TreeNode>().Select(shape)));
    }

    [Fact]
    public void Actions_SkipAnInOutPinAtMinMinusOne_AndWriteBoolPinsAsTrueOrFalse()
    {
        // In A, LED_1 0 is written as false, and Speed -1, below Speed's Min of 0, writes nothing,
        // so the case ends at break; in B, LED_1 7 is written as true and Speed 4 is set.
        Node("A", 0, ACTION_TYPE.Default, TribotKeyAction.None, 0).Action.actuators.ForEach(a => a.val = new[] { 5, 6, 0, -1 }[a.index]);
        Node("B", 0, ACTION_TYPE.Default, TribotKeyAction.None, 0).Action.actuators.ForEach(a => a.val = new[] { 5, 6, 7, 4 }[a.index]);
        // Splitting on "case " puts the first node's case at index 1; CRLF becomes LF so the
        // expected text can use \n.
        string[] cases = Module1.GenerateGame(null, 0, AI_Manager.AI.Nodes0, AI_Manager.AI.Game0).Replace("\r\n", "\n").Split(new[] { "case " }, StringSplitOptions.None);
        Assert.Contains("WheelLeft=5;\n            WheelRight=6;\n            LED_1 = false;\n            break;", cases[1]);
        Assert.Contains("LED_1 = true;\n            Speed=4;", cases[2]);
    }

    [Fact]
    public void AILoader_LoadAIOfAMissingFile_FailsAndLeavesNoLoader()
    {
        using (var loader = new AILoader())
        {
            Assert.False(loader.LoadAI(Path.Combine(dir, "missing.dll")));
            AssertNoLoader(loader);
        }
    }

    /// <summary>
    /// The answers when no AI is loaded: false from the bool calls, -1 from the int calls and an
    /// empty debug text, while UnLoadPy and SetImgSize must not throw.
    /// </summary>
    static void AssertNoLoader(AILoader loader)
    {
        Assert.False(loader.SetGameID(1));
        Assert.False(loader.SetTeamID(1));
        Assert.Equal(-1, loader.GetGameID());
        Assert.Equal(-1, loader.LoadPy(1));
        Assert.Equal("", loader.GetDebugInfo());
        Assert.Equal(-1, loader.GetCurAction());
        Assert.False(loader.IsGameEnd());
        Assert.False(loader.SetSuperObj(1, 1, 1));
        Assert.Equal(-1, loader.GetTeleport());
        Assert.Equal(-1, loader.GetCurStep());
        Assert.Equal(-1, loader.SetTask(1, 1, 0, 0, 0, 0, 0, 0));
        loader.UnLoadPy();
        loader.SetImgSize(1, 1);
    }
}
