using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using CSR;

unsafe partial class Module1
{
	/// <summary>
	/// CSR.exe &lt;saved AI .xml&gt; &lt;C file to write&gt; [RobotID]: writes the robot's C program.
	/// </summary>
	internal static int Main(string[] args)
	{
		if (args.Length < 2)
		{
			Console.WriteLine("usage: CSR.exe <saved AI .xml> <C file to write> [RobotID]");
			return 1;
		}
		using (var reader = new StreamReader(args[0]))
			AI_Manager.AI = (SM_AI)new XmlSerializer(typeof(SM_AI)).Deserialize(reader);
		GenerateProgram(null, args[1], null, args.Length > 2 ? args[2] : "");
		return 0;
	}

	/// <summary>
	/// The head of the C file: what the rest of it needs to compile, and one int, set to 0, for
	/// each counter the generated code uses and each pin of the board. declaredVars returns those
	/// variables in the order they are declared.
	/// </summary>
	internal static string GenerateHead(CSR.AI_Fun* b, out List<VariableDesp> declaredVars, string RobotID, string[] textArray1)
	{
		MotherBoard_Interface mb = AI_Manager.AI.MB_Interface;
		var names = new List<string> { "Duration", "SuperDuration", "bGameEnd", "CurAction", "CurGame", "LoadedObjects", "Teleport" };
		foreach (var pins in new[] { mb.InputPins, mb.OutputPins, mb.InOutPins })
			foreach (ParameterDesp pin in pins)
				names.Add(pin.Name);

		string str = "// C program of robot " + RobotID + ", generated from the AI of team " + AI_Manager.AI.TeamName + "\r\n";
		str = str + "#include <stdio.h>\r\n\r\n";
		str = str + "#ifdef _WIN32\r\n";
		str = str + "#define DLL_EXPORT __declspec(dllexport)\r\n";
		str = str + "#else\r\n";
		str = str + "#define DLL_EXPORT\r\n";
		str = str + "#endif\r\n\r\n";
		str = str + "#define false 0\r\n";
		str = str + "#define true 1\r\n\r\n";
		declaredVars = new List<VariableDesp>();
		foreach (string name in names)
		{
			declaredVars.Add(new VariableDesp { Name = name, InitialValue = "0" });
			str = str + textArray1[0] + "int " + name + " = 0;\r\n";
		}
		return str;
	}

	/// <summary>
	/// Builds the node tree: a node of Level 0 goes under root, any other under the last node
	/// before it whose Level is one less. Each TreeNode's Tag is its node.
	/// </summary>
	internal static void BuildTree(CSR.AI_Fun* b, TreeNode root, List<SM_Node> nodes)
	{
		var made = new List<TreeNode>();
		foreach (SM_Node node in nodes)
		{
			var treeNode = new TreeNode(node.Name) { Tag = node };
			TreeNode parent = root;
			if (node.Level > 0)
				parent = made.FindLast(t => ((SM_Node)t.Tag).Level == node.Level - 1);
			parent.Nodes.Add(treeNode);
			made.Add(treeNode);
		}
	}

	/// <summary>
	/// One node's test at the given indent: "if" (or "else if") on its condition, then a brace
	/// left open for the caller to close, inside it the node's counter and CurAction. The node
	/// takes caseNumber as its Index and joins list; caseNumber counts up.
	/// </summary>
	internal static string GenerateNodeTest(CSR.AI_Fun* b, List<SM_Node> list, ref int caseNumber, bool bFirst, SM_Node node, int level)
	{
		string indent = new string(' ', 4 * level);
		string inner = indent + "    ";
		string counter = node.Action.type == ACTION_TYPE.Super ? "SuperDuration" : "Duration";
		string str = indent + (bFirst ? "if" : "else if") + node.State.GenerateStateString(true) + "\r\n";
		str = str + indent + "{\r\n";
		str = str + inner + counter + " = " + node.Action.Duration + ";\r\n";
		str = str + inner + "CurAction = " + caseNumber + ";\r\n";
		node.Index = caseNumber;
		list.Add(node);
		caseNumber++;
		return str;
	}
}
