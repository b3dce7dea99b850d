/*
 * Builds the C source for a robot controller library from the AI model in AI_Manager.AI and writes
 * it to a file. GenerateProgram emits the head text from GenerateHead, then exported accessors,
 * functions that copy input and output pins, optional user text, the Game0 body from GenerateGame,
 * and an OnTimer dispatcher that switches on CurGame. GenerateGame lays the node tree out as
 * nested condition blocks through GenerateNodeTest, which fills a shared node list and case
 * counter. It then turns that list into a switch on CurAction whose cases set actuator variables
 * and run timed key-action routines. The emitted functions share globals such as CurGame,
 * CurAction, Duration and SuperDuration.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CSR;
using System.IO;
using System.Windows.Forms;
using System.Security;




unsafe partial class Module1
{
			// functie ce returneaza codul complet

    internal static string GenerateProgram(CSR.AI_Fun* b, string filename, TreeNode tree, string RobotID)
	{
		SM_AI SMAI = AI_Manager.AI;
		string str;
		// GenerateHead fills this list through its out parameter, and its order sets the order of
		// the name=value pairs that GetDebugInfo prints.
		var declaredVars = default(List<VariableDesp>);
		// Indentation table indexed by nesting depth: index 0 is no indent and each step adds four
		// spaces. Only indexes 0 to 3 are read, so the null entries are never touched.
		string[] textArray1 = new[] { "", "    ", "        ", "            ", null, null, null, null, null };


		// Everything after the head is appended to this one string in a fixed order, and the
		// finished text is both written to disk and returned.
		str = GenerateHead(b, out declaredVars, RobotID, textArray1);
		str = str + @"
#define CsBot_AI_C//DO NOT delete this line
";
		str = str + @"
";
		str = str + "DLL_EXPORT void SetGameID(int GameID)\r\n";
		str = str + "{\r\n";
		str = str + textArray1[1] + "CurGame = GameID;\r\n";
		str = str + "}\r\n";
		str = str + @"
";
		str = str + "DLL_EXPORT int GetGameID()\r\n";
		str = str + "{\r\n";
		str = str + textArray1[1] + "return CurGame;\r\n";
		str = str + "}\r\n";
		str = str + @"
";
		// GetDebugInfo, GetTeamName and GetCurAction are only compiled when CSBOT_REAL is not
		// defined, while SetDataAI and GetCommand below are compiled either way.
		str = str + "#ifndef CSBOT_REAL\r\n\r\n";
		str = str + "DLL_EXPORT char* GetDebugInfo()\r\n";
		str = str + "{\r\n";
		str = str + textArray1[1] + "static char info[3000];\r\n";
		// The format string and the argument list are built in two passes over the same list, so
		// each %d lines up with its variable. For variables a and b the emitted line is
		// sprintf(info, "a=%d;b=%d;",a,b); with no variables the format is empty and no arguments
		// follow.
		str = str + textArray1[1] + "sprintf(info, \"";

		foreach (VariableDesp variable in declaredVars)
		{
			str = str + variable.Name + "=%d;";
		}
		str = str + "\"";
		foreach (VariableDesp variable in declaredVars)
		{
			str = str + "," + variable.Name;
		}
		str = str + ");\r\n";
		str = str + textArray1[1] + "return info;\r\n";
		str = str + "}\r\n";
		str = str + @" 
";
		str = str + textArray1[0] + "DLL_EXPORT char* GetTeamName()\r\n";
		str = str + textArray1[0] + "{\r\n";
		str = str + textArray1[1] + " return \"" + SMAI.TeamName + "\";\r\n";
		str = str + textArray1[0] + "}\r\n";
		str = str + @"
";
		str = str + "DLL_EXPORT int GetCurAction()\r\n";
		str = str + "{\r\n";
		str = str + textArray1[1] + "return CurAction;\r\n";
		str = str + "}\r\n";
		str = str + @"
";
		str = str + "#endif ////CSBOT_REAL\r\n\r\n";
		str = str + textArray1[0] + "DLL_EXPORT void SetDataAI(volatile int* packet, volatile int *AI_IN)\r\n";
		str = str + textArray1[0] + "{\r\n\r\n";
		str = str + textArray1[1] + "int sum = 0;\r\n\r\n";
		// Each input pin gets the next index in both AI_IN and packet, following InputPins order.
		// For pins X and Y, X maps to index 0 and Y to index 1.
		var slot = 0;
		foreach (ParameterDesp inputPin in SMAI.MB_Interface.InputPins)
		{
			str = str + textArray1[1] + inputPin.Name + " = AI_IN[" + slot + "]; packet[" + slot + "] = " + inputPin.Name + "; sum += " + inputPin.Name + ";\r\n";
			slot++;
		}
		// The running sum goes one slot past the last pin. With two pins it lands in packet[2], so
		// packet needs one more slot than there are input pins.
		str = str + textArray1[1] + "packet[" + slot + "] = sum;\r\n\r\n";
		str = str + textArray1[0] + "}\r\n";
		str = str + textArray1[0] + "DLL_EXPORT void GetCommand(int *AI_OUT)\r\n";
		str = str + textArray1[0] + "{\r\n";
		// AI_OUT indexes follow OutputPins order, so reordering the pins reorders the command
		// array.
		var outSlot = 0;
		foreach (ParameterDesp outputPin in SMAI.MB_Interface.OutputPins)
		{
			str = str + textArray1[1] + "AI_OUT[" + outSlot + "] = " + outputPin.Name + ";\r\n";
			outSlot++;
		}
		str = str + textArray1[0] + "}\r\n";
		// User text is appended only when it is longer than 10 characters. Shorter text, including
		// an empty string, is dropped without notice.
		if (AI_Manager.AI.AdvFunction != null && AI_Manager.AI.AdvFunction.Length > 10)
		{
			str = str + AI_Manager.AI.AdvFunction;
		}
		// Only Game0 is generated here. GenerateGame returns an empty string when Nodes0 is empty,
		// which matches the case 0 below being emitted only when Nodes0 has nodes.
		str = str + GenerateGame(b, 0, SMAI.Nodes0, SMAI.Game0);

		str = str + @"
";
		str = str + textArray1[0] + @"DLL_EXPORT void OnTimer()
";
		str = str + textArray1[0] + @"{
";
		str = str + textArray1[1] + @"switch (CurGame)
";
		str = str + textArray1[1] + @"{
";
		// CurGame 9 leaves every variable as it is. CurGame 10 zeroes every output pin variable,
		// so the next GetCommand reports zeros.
		str = str + textArray1[2] + @"case 9:
";
		str = str + textArray1[3] + @"break;
";
		str = str + textArray1[2] + @"case 10:
";
		foreach (ParameterDesp outputPin in AI_Manager.AI.MB_Interface.OutputPins)
		{
			str = str + textArray1[3] + outputPin.Name + "=0;\r\n";
		}
		str = str + textArray1[3] + @"break;
";
		if (SMAI.Nodes0.Count > 0)
		{
			str = str + textArray1[2] + @"case 0:
";
			str = str + textArray1[3] + @"Game0();
";
			str = str + textArray1[3] + @"break;
";
		}
		str = str + textArray1[2] + @"default:
";
		str = str + textArray1[3] + @"break;
";
		str = str + textArray1[1] + @"}
";
		// For Bool, Byte or Int16 return types a "return 0;" line ends the body. Any other type
		// gets no return line.
		var onTimerFunc = SMAI.OnTimerFunc;
		if (onTimerFunc.ReturnType == VariableType.Bool)
		{
			str = str + textArray1[1] + @"return 0;
";
		}
		else if (onTimerFunc.ReturnType == VariableType.Byte || onTimerFunc.ReturnType == VariableType.Int16)
		{
			str = str + textArray1[1] + @"return 0;
";
		}
		str = str + textArray1[0] + @"}

";
		// File.CreateText creates the file or overwrites an existing one, and the whole text is
		// written in a single call.
		var streamWriter = File.CreateText(filename);
		streamWriter.Write(str);
		streamWriter.Close();
		return str;
	}


    /// <summary>
    /// Returns the C body of GameN for one game, or an empty string. Nodes feeds BuildTree, and
    /// every node that GenerateNodeTest places in list becomes one case of the CurAction switch.
    /// </summary>
    internal static string GenerateGame(CSR.AI_Fun* b, int GameID, List<SM_Node> Nodes, FunctionDesp Func)
	{

		string str;
		// Indentation table indexed by nesting depth, four spaces per level. Indexes 0 to 6 are
		// available, and the deepest one read is index 5, used for continuation lines of action
		// text.
		string[] textArray = new[] { "", "    ", "        ", "            ", "                ", "                    ", "                        ", null, null };        

		// A GameID outside 0 to 8, or an empty Nodes list, produces an empty string, so no GameN
		// function is emitted.
		if (GameID >= 0 && GameID <= 8)
        {
			if (Nodes.Count <= 0)
				return string.Empty;

			str = "";
			var thisActionDefs = string.Empty;
			var strInActionCode = "";
			var strNotInActionCode = "";
			var innerCode = "";
			var node = default(SM_Node);
			var root = new TreeNode();


			// BuildTree builds the tree walked below from Nodes. Only three levels are read: top
			// nodes, their children and grandchildren.
			BuildTree(b, root, Nodes);
			// list collects nodes in the order GenerateNodeTest adds them, and the switch below
			// emits its cases in that same order.
			List<SM_Node> list = new List<SM_Node>();
			string stateCode = null;
			// Case numbering starts at 1, and GenerateNodeTest advances the counter by reference
			// across every call in this method.
			var caseNumber = 1;
			str = str + textArray[0] + "void Game" + GameID + "()\r\n" + "{\r\n";

			str = str + "\r\n";
			// The SuperDuration countdown sits at the start of the Super branch text. That text is
			// only emitted when some top node is Super, so without one Game code never decrements
			// SuperDuration.
			strInActionCode = strInActionCode + textArray[1] + @"if(SuperDuration>0)
";
			strInActionCode = strInActionCode + textArray[1] + @"{
";
			strInActionCode = strInActionCode + textArray[2] + @"SuperDuration--;
";
			strInActionCode = strInActionCode + textArray[1] + @"}
";

			var hasSuper = false;
			var branch = 0;
			var topIndex = 0;
			while (topIndex < root.Nodes.Count)
			{
				var topNode = root.Nodes[topIndex];
				var current = (SM_Node)topNode.Tag;
				// Only the top node's type picks the branch. Its children and grandchildren go
				// into the same string whatever their own action type is.
				if (current.Action.type == ACTION_TYPE.Super)
				{
					branch = 1;
					hasSuper = true;
				}
				else
				{
					branch = 2;
				}
				if (branch == 1)
				{
					// Each GenerateNodeTest call appends to list through the shared caseNumber
					// counter, and list later supplies one switch case per node. The order of these
					// calls therefore sets the case order.
					strInActionCode = strInActionCode + GenerateNodeTest(b, list, ref caseNumber, false, current, 1);
				}
				else
				{
					strNotInActionCode = strNotInActionCode + GenerateNodeTest(b, list, ref caseNumber, false, current, 1);
				}

				var childIndex = 0;
				while (childIndex < topNode.Nodes.Count)
				{
					var childNode = topNode.Nodes[childIndex];
					current = (SM_Node)childNode.Tag;
					// The first child of each parent gets true for this flag. Later siblings get
					// false, and top nodes always get false.
					if (childIndex == 0)
					{
						if (branch == 1)
						{
							strInActionCode = strInActionCode + GenerateNodeTest(b, list, ref caseNumber, true, current, 2);
						}
						else
						{
							strNotInActionCode = strNotInActionCode + GenerateNodeTest(b, list, ref caseNumber, true, current, 2);
						}
					}
					else if (branch == 1)
					{
						strInActionCode = strInActionCode + GenerateNodeTest(b, list, ref caseNumber, false, current, 2);
					}
					else
					{
						strNotInActionCode = strNotInActionCode + GenerateNodeTest(b, list, ref caseNumber, false, current, 2);
					}

					var grandchildIndex = 0;
					while (grandchildIndex < childNode.Nodes.Count)
					{
						current = (SM_Node)childNode.Nodes[grandchildIndex].Tag;
						if (grandchildIndex == 0)
						{
							if (branch == 1)
							{
								strInActionCode = strInActionCode + GenerateNodeTest(b, list, ref caseNumber, true, current, 3);
							}
							else
							{
								strNotInActionCode = strNotInActionCode + GenerateNodeTest(b, list, ref caseNumber, true, current, 3);
							}
						}
						else if (branch == 1)
						{
							strInActionCode = strInActionCode + GenerateNodeTest(b, list, ref caseNumber, false, current, 3);
						}
						else
						{
							strNotInActionCode = strNotInActionCode + GenerateNodeTest(b, list, ref caseNumber, false, current, 3);
						}
						if (branch == 1)
						{
							// One closing brace is emitted after each node at every level, so the
							// GenerateNodeTest output for a node has to leave exactly one brace open.
							strInActionCode = strInActionCode + textArray[3] + @"}
";
						}
						else
						{
							strNotInActionCode = strNotInActionCode + textArray[3] + @"}
";
						}
						grandchildIndex++;
					}
					// This closes the child's block once all of its grandchildren have been
					// emitted.
					if (branch == 1)
					{
						strInActionCode = strInActionCode + textArray[2] + @"}
";
					}
					else
					{
						strNotInActionCode = strNotInActionCode + textArray[2] + @"}
";
					}
					childIndex++;
				}
				// This closes the top node's block once all of its children have been emitted.
				if (branch == 1)
				{
					strInActionCode = strInActionCode + textArray[1] + @"}
";
				}
				else
				{
					strNotInActionCode = strNotInActionCode + textArray[1] + @"}
";
				}
				topIndex++;
			}

			// With a Super top node, the Duration countdown is chained as an else-branch after the
			// Super code. Without one, it starts as a plain if.
			if (hasSuper)
			{
				str = str + strInActionCode;
				str = str + textArray[1] + @"else if(Duration>0)
";
			}
			else
			{
				str = str + textArray[1] + @"if(Duration>0)
";
			}

			str = str + textArray[1] + @"{
";
			str = str + textArray[2] + @"Duration--;
";
			str = str + textArray[1] + @"}
";
			// Tests for non-Super nodes run after both countdowns and before the action switch, so
			// they see the counters already decremented for this tick.
			str = str + strNotInActionCode;
			str = str + textArray[1] + @"switch(CurAction)
";
			str = str + textArray[1] + @"{
";
			// Each listed node becomes one case labelled with its Index, and the cases appear in
			// list order.
			var nodeEnumerator = list.GetEnumerator();
			var ac = default(SM_Action);
			var durationStr = "Duration";
			var actionType = default(ACTION_TYPE);
			var actuatorEnumerator = default(List<SM_Acuator>.Enumerator);
			if (nodeEnumerator.MoveNext())
			{
				do
				{
					node = nodeEnumerator.Current;
					str = str + textArray[2] + "case " + node.Index + @":
";
					actuatorEnumerator = node.Action.actuators.GetEnumerator();
					var actuator = default(SM_Acuator);
					if (actuatorEnumerator.MoveNext())
					{
						do
						{
							actuator = actuatorEnumerator.Current;
							// actuator.index selects an entry in AI_Manager.Actions, and that
							// entry's Name is the C variable that gets assigned.
							var strVar = AI_Manager.Actions[actuator.index].Name;
							if (AI_Manager.Actions[actuator.index].VarType != VariableType.Bool)
							{
								// An InOut entry whose value is one below its Min emits no
								// assignment. For example, with Min 0 and val -1 nothing is
								// written for that actuator, while every other non-Bool value is
								// written as a plain integer.
								if (AI_Manager.Actions[actuator.index].bInOut != InOut.InOut || actuator.val != AI_Manager.Actions[actuator.index].Min - 1)
								{
									str = str + textArray[3] + strVar + @"=" + actuator.val + @";
";
								}
							}
							else if (actuator.val == 0)
							{
								str = str + textArray[3] + strVar + @" = false;
";
							}
							else
							{
								str = str + textArray[3] + strVar + @" = true;
";
							}
						} while (actuatorEnumerator.MoveNext());
					}
					// The counter name is reset for each case so that a Super case does not carry
					// SuperDuration into the next case.
					durationStr = "Duration";
					ac = node.Action;
					actionType = ac.type;
					if (actionType == ACTION_TYPE.Super)
						durationStr = "SuperDuration";
					// Every action type except Non_Interrupt, including Super, takes the default
					// branch. Inside it, only the key actions listed below emit code, and any
					// other key action adds nothing.
					switch (actionType)
					{
						default:
							if (ac.KeyAction == TribotKeyAction.GameEnd)
							{
								// The robot stops and ends the game when either counter is on its
								// last tick, or when both have already run out.
								str = str + textArray[3] + "if ((Duration == 1 || SuperDuration == 1) || (Duration < 1 && SuperDuration < 1))  \r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 0;  WheelRight = 0;  LED_1=0;\r\n";
								str = str + textArray[4] + "Duration = 0;  SuperDuration = 0; bGameEnd = true;\r\n";
								str = str + textArray[3] + "}\r\n";
							}
							else if (ac.KeyAction == TribotKeyAction.FindObject)
							{
								// LoadedObjects grows once, on the tick when the counter is 1.
								// Whenever the counter is below 6, the wheels drive forward at 40.
								str = str + textArray[3] + "if(" + durationStr + " == 1) LoadedObjects++;\r\n";
								str = str + textArray[3] + "if(" + durationStr + " < 6)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 40;\r\n";
								str = str + textArray[4] + "WheelRight = 40;\r\n";
								str = str + textArray[3] + "}\r\n";
							}
							else if (ac.KeyAction == TribotKeyAction.Deposit)
							{
								// Both windows can hold at once, and the later assignment wins.
								// With the counter at 5, the wheels first get -50/-50 and then end
								// at -50/+50, so the last 7 ticks turn while ticks 8 to 15 reverse
								// straight.
								str = str + textArray[3] + "if(" + durationStr + " == 1) {LoadedObjects = 0;} \r\n";
								str = str + textArray[3] + "if(" + durationStr + " < 16)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -50;\r\n";
								str = str + textArray[4] + "WheelRight = -50;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "if(" + durationStr + " < 8)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -50;\r\n";
								str = str + textArray[4] + "WheelRight = +50;\r\n";
								str = str + textArray[3] + "}\r\n";
							}
							else if (ac.KeyAction == TribotKeyAction.Deposit2)
							{
								// LoadedObjects resets on the last tick, and the robot drives
								// forward at 60 while the counter is below 12.
								str = str + textArray[3] + "if(" + durationStr + " == 1) {LoadedObjects = 0;} \r\n";
								str = str + textArray[3] + "if(" + durationStr + " < 12)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 60;\r\n";
								str = str + textArray[4] + "WheelRight = 60;\r\n";
								str = str + textArray[3] + "}\r\n";
							}
							else if (ac.KeyAction == TribotKeyAction.Teleport1 || ac.KeyAction == TribotKeyAction.Teleport2 || ac.KeyAction == TribotKeyAction.Teleport3)
							{
								// The emitted Teleport value is the enum's integer value minus 7,
								// so it depends on TribotKeyAction's numbering. The case also
								// zeroes both counters, so the action ends on this tick.
								str = str + textArray[3] + " Teleport =" + ((int)ac.KeyAction - 7) + @";  
";
								str = str + textArray[3] + @"LoadedObjects = 0;
";
								str = str + textArray[3] + @"WheelLeft = 0;  WheelRight = 0;  LED_1=0;
";
								str = str + textArray[3] + @"Duration = 0;   SuperDuration = 0;
";
							}
							else if (ac.KeyAction == TribotKeyAction.TurnTo_0Deg)
							{
								// The counter is set to 6 on every tick, which keeps the turn
								// running until the heading falls in the stop band and the counter
								// is set to 0. Example: Compass 1 stops, 10 turns slowly at
								// 10/-10, 350 turns slowly at -10/10, and 100 turns fast at
								// 30/-30.
								str = str + textArray[3] + durationStr + " = 6;\r\n";
								str = str + textArray[3] + "if (Compass < 3 || Compass>357)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 0;\r\n";
								str = str + textArray[4] + "WheelRight = 0;\r\n";
								str = str + textArray[4] + durationStr + " = 0;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass < 15)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 10;\r\n";
								str = str + textArray[4] + "WheelRight = -10;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass > 345)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -10;\r\n";
								str = str + textArray[4] + "WheelRight = 10;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass < 180)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 30;\r\n";
								str = str + textArray[4] + "WheelRight = -30;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -30;\r\n";
								str = str + textArray[4] + "WheelRight = 30;\r\n";
								str = str + textArray[3] + "}\r\n";
							}
							else if (ac.KeyAction == TribotKeyAction.TurnTo_90Deg)
							{
								// The stop band is 88 to 92. Example: Compass 100 gives 10/-10, 80
								// gives -10/10, 200 gives 30/-30, and 10 falls to the final else
								// at -30/30. Values 91 and 92 match the stop test first.
								str = str + textArray[3] + durationStr + " = 6;\r\n";
								str = str + textArray[3] + "if (Compass > 87 && Compass < 93)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 0;\r\n";
								str = str + textArray[4] + "WheelRight = 0;\r\n";
								str = str + textArray[4] + durationStr + " = 0;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass > 90 && Compass < 105)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 10;\r\n";
								str = str + textArray[4] + "WheelRight = -10;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass > 75 && Compass < 90)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -10;\r\n";
								str = str + textArray[4] + "WheelRight = 10;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass > 90 && Compass < 270)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 30;\r\n";
								str = str + textArray[4] + "WheelRight = -30;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -30;\r\n";
								str = str + textArray[4] + "WheelRight = 30;\r\n";
								str = str + textArray[3] + "}\r\n";
							}
							else if (ac.KeyAction == TribotKeyAction.TurnTo_180Deg)
							{
								// The stop band is 178 to 182. Example: Compass 190 gives 10/-10,
								// 170 gives -10/10, 250 gives 30/-30, and 30 gives -30/30.
								str = str + textArray[3] + durationStr + " = 6;\r\n";
								str = str + textArray[3] + "if (Compass > 177 && Compass < 183)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 0;\r\n";
								str = str + textArray[4] + "WheelRight = 0;\r\n";
								str = str + textArray[4] + durationStr + " = 0;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass > 180 && Compass < 195)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 10;\r\n";
								str = str + textArray[4] + "WheelRight = -10;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass > 165 && Compass < 180)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -10;\r\n";
								str = str + textArray[4] + "WheelRight = 10;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else if (Compass > 180)\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = 30;\r\n";
								str = str + textArray[4] + "WheelRight = -30;\r\n";
								str = str + textArray[3] + "}\r\n";
								str = str + textArray[3] + "else\r\n";
								str = str + textArray[3] + "{\r\n";
								str = str + textArray[4] + "WheelLeft = -30;\r\n";
								str = str + textArray[4] + "WheelRight = 30;\r\n";
								str = str + textArray[3] + "}\r\n";
							}
							else if (ac.KeyAction == TribotKeyAction.TurnTo_270Deg)
							{
                                // The stop band is 268 to 272. Example: Compass 280 gives 10/-10
                                // and 260 gives -10/10. Compass 300 or 40 matches the wrap-around
                                // test and gives 30/-30, while 150 falls to the else at -30/30.
                                str = str + textArray[3] + durationStr + " = 6;\r\n";
								str = str + textArray[3] + @"if (Compass > 267 && Compass < 273)
";
								str = str + textArray[3] + @"{
";
								str = str + textArray[4] + @"WheelLeft = 0;
";
								str = str + textArray[4] + @"WheelRight = 0;
";
								str = str + textArray[4] + durationStr + @" = 0;
";
								str = str + textArray[3] + @"}
";
								str = str + textArray[3] + @"else if (Compass > 270 && Compass < 285)
";
								str = str + textArray[3] + @"{
";
								str = str + textArray[4] + @"WheelLeft = 10;
";
								str = str + textArray[4] + @"WheelRight = -10;
";
								str = str + textArray[3] + @"}
";
								str = str + textArray[3] + @"else if (Compass > 255 && Compass < 270)
";
								str = str + textArray[3] + @"{
";
								str = str + textArray[4] + @"WheelLeft = -10;
";
								str = str + textArray[4] + @"WheelRight = 10;
";
								str = str + textArray[3] + @"}
";
								str = str + textArray[3] + @"else if (Compass > 270 || Compass < 90)
";
								str = str + textArray[3] + @"{
";
								str = str + textArray[4] + @"WheelLeft = 30;
";
								str = str + textArray[4] + @"WheelRight = -30;
";
								str = str + textArray[3] + @"}
";
								str = str + textArray[3] + @"else
";
								str = str + textArray[3] + @"{
";
								str = str + textArray[4] + @"WheelLeft = -30;
";
								str = str + textArray[4] + @"WheelRight = 30;
";
								str = str + textArray[3] + @"}
";
							}
							break;
						case ACTION_TYPE.Non_Interrupt:
							// Duration is set to 128 on each tick and cleared once the exit-state
							// condition holds. The text from GenerateStateString follows "if"
							// directly, with no parentheses added here.
							str = str + textArray[3] + @"Duration = 128;
";
							str = str + textArray[3] + @"if" + AI_Manager.FindState(node.Action.ExitState).GenerateStateString(false) + @" Duration=0;
";
							break;

					}
					if (node.Action.State_Action != null)
					{
						// All spaces are removed before the length test, so text of 2 characters
						// or fewer after stripping, such as "x;", is skipped. Each semicolon is
						// then followed by a line break and a 20-space indent.
						stateCode = node.Action.State_Action.Replace(" ", "");
						if (stateCode.Length > 2)
						{
							innerCode = stateCode.Replace(";", ";\r\n" + textArray[5]);
							str = str + textArray[3] + innerCode + "\r\n";
						}
					}
					// Spaces are removed only for the length test, and the emitted Adv_Action text
					// keeps its spaces. For "a=1; b=2;", each semicolon gets a line break and a
					// 20-space indent after it.
					if (node.Action.Adv_Action != null && node.Action.Adv_Action.Replace(" ", "").Length > 2)
					{
						thisActionDefs = node.Action.Adv_Action.Replace(";", ";\r\n" + textArray[5]);
						str = str + textArray[3] + thisActionDefs + "\r\n";
					}
					str = str + textArray[3] + @"break;
";
				} while (nodeEnumerator.MoveNext());
			}
			// The default case closes the switch, whether or not any node cases were emitted.
			str = str + textArray[2] + @"default:
";
			str = str + textArray[3] + @"break;
";
			str = str + textArray[1] + @"}
";
			str = str + @"
";
			// This closes the GameN function and leaves a blank line after it.
			return str + textArray[0] + @"}

";
		}
		return string.Empty;



	}






}
