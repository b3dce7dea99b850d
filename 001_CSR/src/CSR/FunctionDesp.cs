/*
 * Describes, as plain serializable objects, the parts of a function built in the editor: its
 * parameters, its local variables, its statements and the expressions inside each statement. The
 * attributes on the properties serve two consumers. Category, Description, ReadOnly, Browsable and
 * Editor shape how a PropertyGrid shows and edits each value. XmlArray and XmlArrayItem fix the
 * element names that XmlSerializer writes and reads. Data lives in private fields behind public
 * read/write properties, so the properties are what reach the XML. Each Clone builds a new object
 * field by field, while FunctionDesp.Copy shares the element objects of its source.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace CSR
{
    /// <summary>
    /// Describes one pin or function parameter; the state machine reads Name, Min and Max of the
    /// sensor entries to build ranges and conditions.
    /// </summary>
    [Serializable()]
    public class ParameterDesp
    {

        /// <summary>
        /// File picker tied to the PictureFile property through its Editor attribute;
        /// InitializeDialog sets up the dialog after the base setup.
        /// </summary>
        internal class PictureFileNameEditor : System.Windows.Forms.Design.FileNameEditor
        {
            protected override void InitializeDialog(OpenFileDialog openFileDialog)
            {
                // The base call runs first so that the settings below override whatever it sets.
                base.InitializeDialog(openFileDialog);
                // Filter entries come in pairs of display text and pattern, giving three choices;
                // the first one, JPEG, is selected when the dialog opens.
                openFileDialog.Filter = "JPEG File(*.jpg)|*.jpg|BMP File(*.bmp)|*.bmp|All File(*.*)|*.*";
                openFileDialog.Title = "Select Picture File";
                // With CheckFileExists only an existing file can be chosen, and Multiselect off
                // allows a single file.
                openFileDialog.CheckFileExists = true;
                openFileDialog.Multiselect = false;
                // RestoreDirectory puts the process's current directory back when the dialog
                // closes.
                openFileDialog.RestoreDirectory = true;
            }
        }


        private InOut _bInOut;
        private VariableType _VarType;

        /// <summary>
        /// Stays null until it is set; ToString falls back to the type name while it is null.
        /// </summary>
        private String _Name = null;
        /// <summary>
        /// The allowed value range. Both start at 0, and nothing in this class keeps Min &lt;= Max.
        /// </summary>
        private int _Min, _Max;
        private String _Text = null;
        private String _PictureFile = null;

        /// <summary>
        /// CompID and Pin are only stored, shown and copied by this class.
        /// </summary>
        private int _CompID;
        private int _Pin;

        private bool _bHideFromGUI;

        /// <summary>
        /// A new parameter is an input of type Void with a 0..0 range, shown in the grid, with all
        /// its strings left null.
        /// </summary>
        public ParameterDesp()
        {
            _bInOut = InOut.In;
            _VarType = VariableType.Void;
            _Min = 0;
            _Max = 0;
            _CompID = 0;
            _Pin = 0;
            _bHideFromGUI = false;
        }
        /// <summary>
        /// ReadOnly(true) lets the PropertyGrid show the value but not edit it; code can still set
        /// it through the setter.
        /// </summary>
        [ReadOnly(true)]
        [Category("Display")]
        [Description("Whether this component is existing.")]
        public bool bHideFromGUI
        {
            get{
                return _bHideFromGUI;
            }
            set{
                _bHideFromGUI = value;
            }
        }

        [ReadOnly(true)]
        public int Pin
        {
            get
            {
                return _Pin;
            }
            set
            {
                _Pin = value;
            }
        }
        [ReadOnly(true)]
        public int CompID
        {
            get
            {
                return _CompID;
            }
            set
            {
                _CompID = value;
            }

        }
        
        /// <summary>
        /// Lists and combo boxes display items through ToString, so a named parameter shows its
        /// name and an unnamed one shows the full type name, CSR.ParameterDesp.
        /// </summary>
        public override String ToString()
        {
            if (_Name == null)
                return base.ToString();
            return _Name;

        }
        /// <summary>
        /// Copies every field into a new instance. The strings are shared, which is harmless
        /// because strings are immutable.
        /// </summary>
        public ParameterDesp Clone()
        {
            ParameterDesp pd = new ParameterDesp();
            pd._bInOut = _bInOut;
            pd._Max = _Max;
            pd._Min = _Min;
            pd._Name = _Name;
            pd._PictureFile = _PictureFile;
            pd._Text = _Text;
            pd._VarType = _VarType;
            pd._CompID = _CompID;
            pd._Pin = _Pin;
            pd._bHideFromGUI = _bHideFromGUI;
            return pd;
        }

        [Description("In or Out type of the parameter")]
        [ReadOnly(true)]
        [Category("Basic")]
        public InOut bInOut
        {
            get
            {
                return _bInOut;
            }
            set
            {
                _bInOut = value;
            }
        }

        /// <summary>
        /// Unlike bInOut, this property has no ReadOnly attribute, so the grid lets the user change
        /// it.
        /// </summary>
        [Description("The type of the parameteror")]
        [Category("Basic")]
        public VariableType VarType
        {
            get
            {
                return _VarType;
            }
            set
            {
                _VarType = value;
            }
        }
        /// <summary>
        /// Editable in the grid; a change here also changes what ToString shows in lists.
        /// </summary>
        [Description("The name of the parameteror")]
        [Category("Basic")]
        [ReadOnly(false)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        [Description("The picture file related to the parameter")]
        [Editor(typeof(ParameterDesp.PictureFileNameEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [ReadOnly(true)]
        [Category("Display")]
        public string PictureFile
        {
            get
            {
                return _PictureFile;
            }
            set
            {
                _PictureFile = value;
            }
        }
        [Description("The comment of the parameteror")]
        [ReadOnly(false)]
        [Category("Display")]
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                _Text = value;
            }
        }
        /// <summary>
        /// Plain ints with no checks. The state machine takes a sensor pin's Min and Max as that
        /// sensor's full range, and an action pin's Min as an actuator's starting value.
        /// </summary>
        [ReadOnly(false)]
        [Description("The Range of the parameteror")]
        [Category("Range")]
        public int Min
        {
            get
            {
                return _Min;
            }
            set
            {
                _Min = value;
            }
        }
        [Description("The Range of the parameteror")]
        [ReadOnly(false)]
        [Category("Range")]
        public int Max
        {
            get
            {
                return _Max;
            }
            set
            {
                _Max = value;
            }
        }

    }

    /// <summary>
    /// Describes one local variable of a function. ReadOnly, ArraryLength and VarType carry
    /// Browsable(false), so the grid hides them and only code sets them.
    /// </summary>
    [Serializable()]
    public class VariableDesp
    {
        private VariableType _VarType;

        private bool _ReadOnly;
        private String _Name = null;
        private String _InitialValue = null;
        private int _ArraryLength;

        /// <summary>
        /// A new variable is writable, of type Void and length 0, with a null name and a null
        /// initial value.
        /// </summary>
        public VariableDesp()
        {
            _VarType = VariableType.Void;
            _ArraryLength = 0;
            _ReadOnly = false;
        }
        /// <summary>
        /// This property named ReadOnly is separate from the ReadOnly attribute on it; the
        /// attribute only affects editing in the grid.
        /// </summary>
        [Description("The read-only property of the variable")]
        [Category("Basic")]
        [ReadOnly(true)]
        [Browsable(false)]
        public bool ReadOnly
        {
            get
            {
                return _ReadOnly;
            }
            set
            {
                _ReadOnly = value;
            }
        }
        /// <summary>
        /// Kept as text; nothing in this class parses it or checks it against VarType.
        /// </summary>
        [Description("The initial value")]
        [Category("Basic")]
        [ReadOnly(false)]
        public string InitialValue
        {
            get
            {
                return _InitialValue;
            }
            set
            {
                _InitialValue = value;
            }
        }
        [Description("The length of a array")]
        [Category("Basic")]
        [ReadOnly(false)]
        [Browsable(false)]
        public int ArraryLength
        {
            get
            {
                return _ArraryLength;
            }
            set
            {
                _ArraryLength = value;
            }
        }         


        /// <summary>
        /// Shows the name in lists, or the full type name while the name is null.
        /// </summary>
        public override String ToString()
        {
            if (_Name == null)
                return base.ToString();
            return _Name;
                        
        }
        /// <summary>
        /// Every field is a value or a string, so this field-by-field copy shares nothing that can
        /// change.
        /// </summary>
        public VariableDesp Clone()
        {
            VariableDesp vd = new VariableDesp();
            vd._VarType = _VarType;
            vd._Name = _Name;
            vd._ReadOnly = _ReadOnly;
            vd._InitialValue = _InitialValue;
            vd._ArraryLength = _ArraryLength;
            return vd;
        }
        [Description("The type of the variable")]
        [Category("Basic")]
        [ReadOnly(true)]
        [Browsable(false)]       
        public VariableType VarType
        {
            get
            {
                return _VarType;
            }
            set
            {
                _VarType = value;
            }
        }        
        [Description("The name of the variable")]
        [Category("Basic")]
        [ReadOnly(false)]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

    }

    /// <summary>
    /// One expression inside a statement: its text, a name, a tooltip and a pin number.
    /// </summary>
    [Serializable()]
    public class ExpressionDesp
    {
        private String _Name = null;
        /// <summary>
        /// Has no initializer, so it is null until set, like the other strings here.
        /// </summary>
        private string _Expression;

        private int _Out_Pin;
        private string _Tip = null;
        public ExpressionDesp()
        {
            _Out_Pin = 0;

        }
        [Description("The Tip for the Expression")]
        public string Tip
        {
            get
            {
                return _Tip;
            }
            set
            {
                _Tip = value;
            }
        }
        [Description("The input pin to which this output pin connects")]
        public int Out_Pin
        {
            get
            {
                return _Out_Pin;
            }
            set
            {
                _Out_Pin = value;
            }
        }

        [Description("The Expression")]
        public string Expression
        {
            get
            {
                return _Expression;
            }
            set
            {
                _Expression = value;
            }
        }
        [Description("The Name of the Expression")]
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        /// <summary>
        /// Every field is a value or a string, so copying the fields gives a fully independent
        /// expression.
        /// </summary>
        public ExpressionDesp Clone()
        {
            ExpressionDesp statement = new ExpressionDesp();
            statement._Name = _Name;
            statement._Expression = _Expression;
            statement._Out_Pin = _Out_Pin;
            statement._Tip = _Tip;
            return statement;
        }
    }

    /// <summary>
    /// One block of the function diagram: a keyword, its expressions, two pin numbers, where and
    /// how wide it is drawn, and a syntax-error flag with its message.
    /// </summary>
    [Serializable()]
    public class StatementDesp
    {

        private int _In_Pin;
        private int _Out_Pin;
        private KeyWord _Keyword;
        private List<ExpressionDesp> _Expressions;
        private String _Name = null;
        private int _Width;
        /// <summary>
        /// Point is a value type, so assigning it copies the coordinates rather than sharing them.
        /// </summary>
        private Point _Location;
        private String _Tip= null;
        private bool _bSyntaxError;
        private String _ErrorText = null;

        /// <summary>
        /// A new statement uses the If keyword, has an empty expression list, width 0, pins 0 and
        /// no syntax error, and sits at the default Point (0,0).
        /// </summary>
        public StatementDesp()
        {
            _bSyntaxError = false;     
            _Keyword = KeyWord.If;
            _Expressions = new List<ExpressionDesp>();
            _Width = 0;
            _In_Pin = 0;
            _Out_Pin = 0;
        }
        
        [Description("Whether the statement has syntax error")]
        [Category("Syntax")]
        public bool bSyntaxError
        {
            get
            {
                return _bSyntaxError;
            }
            set
            {
                _bSyntaxError = value;
            }
        }

        [Description("Syntax error")]
        [Category("Syntax")]      
        public string ErrorText
        {
            get
            {
                return _ErrorText;
            }
            set
            {
                _ErrorText = value;
            }
        }

        [Description("The tip of the Statemment")]
        [Category("Head")]      
        public string Tip
        {
            get
            {
                return _Tip;
            }
            set
            {
                _Tip = value;
            }
        }


        [Description("The Location of the draing area")]
        [Category("Graph")]        
        public Point Location
        {
            get
            {
                return _Location;
            }
            set
            {
                _Location = value;
            }
        }

        [Description("The width of the draing area")]
        [Category("Graph")]        
        public int Width
        {
            get
            {
                return _Width;
            }
            set
            {
                _Width = value;
            }
        }

        [Description("The Name of the Statemment")]
        [Category("Head")]        
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }


        [Description("The ID of one input pin")]
        [Category("Head")]        
        public int In_Pin
        {
            get
            {
                return _In_Pin;
            }
            set
            {
                _In_Pin = value;
            }
        }
        [Description("The ID of one Output pin")]
        [Category("Head")]        
        public int Out_Pin
        {
            get
            {
                return _Out_Pin;
            }
            set
            {
                _Out_Pin = value;
            }
        }
        [Description("The key word of the statement.")]
        [Category("Head")]        
        public KeyWord Keyword
        {
            get
            {
                return _Keyword;
            }
            set
            {
                _Keyword = value;
            }
        }
        /// <summary>
        /// Written as an Expressions element holding one Expression element per item. Files saved
        /// under other names would no longer fill this list when read.
        /// </summary>
        [XmlArray("Expressions")]
        [XmlArrayItem("Expression", typeof(ExpressionDesp))]
        [Description("All Expressions in the statement")]
        [Category("Expressions")]
        public List<ExpressionDesp> Expressions
        {
            get
            {
                return _Expressions;
            }
            set
            {
                _Expressions = value;
            }
        }


        /// <summary>
        /// Deep copy: each expression is cloned into the list the constructor created, so editing
        /// the copy's expressions leaves the original untouched.
        /// </summary>
        public StatementDesp Clone()
        {
            StatementDesp sd = new StatementDesp();

            foreach (ExpressionDesp de in _Expressions)
            {
                sd._Expressions.Add(de.Clone());
            }
            sd._In_Pin = _In_Pin;
            sd._Keyword = _Keyword;
            sd._Location = _Location;
            sd._Name = _Name;
            sd._Out_Pin = _Out_Pin;
            sd._Width = _Width;
            sd._Tip = _Tip;
            sd._bSyntaxError = _bSyntaxError;
            sd._ErrorText = _ErrorText;
            return sd;
        }

    }
    /// <summary>
    /// A whole function as edited: its name, return type, parameters, locals and statements, the C#
    /// and C++ names it maps to, and the scroll position of its drawing panel.
    /// </summary>
    [Serializable()]

    public class FunctionDesp
    {
        private String _Name = null;

        private List<ParameterDesp> _Parameters;
        private List<StatementDesp> _Statements;

        private List<VariableDesp> _Variables;

        private FunctionType _FuncType;
        private VariableType _ReturnType;

        private Point _AutoScrollPostion;
        private String _CSharpName = null;
        private String _CPlusPlusName;

        /// <summary>
        /// Starts with three empty lists, the Fixed function type and a Void return type; all three
        /// name fields start null.
        /// </summary>
        public FunctionDesp()
        {
            _Parameters = new List<ParameterDesp>();

            _Statements = new List<StatementDesp>();

            _Variables = new List<VariableDesp>();

            _FuncType = FunctionType.Fixed;

            _ReturnType = VariableType.Void;

        }

        /// <summary>
        /// Point value restored to the drawing panel; it is saved with the function like the other
        /// properties.
        /// </summary>
        [Description("The AutoScrollPostion of the drawing panel.")]
        public Point AutoScrollPostion
        {
            get
            {
                return _AutoScrollPostion;
            }
            set
            {
                _AutoScrollPostion = value;
            }
        }

        [Description("The function type of this function.")]
        public FunctionType FuncType
        {
            get
            {
                return _FuncType;
            }
            set
            {
                _FuncType = value;
            }
        }
        [Description("The Name used in Microsoft Visual CSharp.")]
        public string CSharpName
        {
            get
            {
                return _CSharpName;
            }
            set
            {
                _CSharpName = value;
            }
        }
        [Description("The Name used in real robot C++ Language.")]
        public string CPlusPlusName
        {
            get
            {
                return _CPlusPlusName;
            }
            set
            {
                _CPlusPlusName = value;
            }
        }

        [Description("The return type of the function.")]
        public VariableType ReturnType
        {
            get
            {
                return _ReturnType;
            }
            set
            {
                _ReturnType = value;
            }
        }
        [Description("The key word of the statement.")]        
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }
        /// <summary>
        /// Written as ParameterDesps with one Parameter element per entry; these names must match
        /// the ones in saved files.
        /// </summary>
        [XmlArray("ParameterDesps")]
        [XmlArrayItem("Parameter", typeof(ParameterDesp))]
        [Description("All parameters in the function")]
        
        public List<ParameterDesp> Parameters
        {
            get
            {
                return _Parameters;
            }
            set
            {
                _Parameters = value;
            }
        }

        [Description("All statements in the function")]
        [XmlArray("Statements")]
        [XmlArrayItem("Statement", typeof(StatementDesp))]        
        public List<StatementDesp> Statements
        {
            get
            {
                return _Statements;
            }
            set
            {
                _Statements = value;
            }
        }


        /// <summary>
        /// Written as Variables with one Var element per local.
        /// </summary>
        [XmlArray("Variables")]
        [XmlArrayItem("Var", typeof(VariableDesp))]
        [Description("All local variables in the function")]        
        public List<VariableDesp> Variables
        {
            get
            {
                return _Variables;
            }
            set
            {
                _Variables = value;
            }
        }

        /// <summary>
        /// Clears the three lists in place, so anything else holding these same list objects sees
        /// them emptied too. The name, types and scroll position are kept.
        /// </summary>
        public void EmptyAll()
        {
            _Parameters.Clear();
            _Statements.Clear();
            _Variables.Clear();
        }
        /// <summary>
        /// Clears only the statements, leaving parameters and locals as they are.
        /// </summary>
        public void EmptyStatement()
        {
            _Statements.Clear();
        }
        /// <summary>
        /// Shallow copy from fd into this object: the lists are refilled with the very element
        /// objects fd holds, so a later change to a shared statement, parameter or variable shows
        /// in both functions. A null fd changes nothing.
        /// </summary>
        public void Copy(FunctionDesp fd)
        {
            if (fd != null)
            {
                _Name = fd._Name;
                _AutoScrollPostion = fd._AutoScrollPostion;
                _CPlusPlusName = fd._CPlusPlusName;
                _CSharpName = fd._CSharpName;
                _Name = fd._Name;
                // Clearing and refilling keeps this object's own list instances, so other
                // references to those lists stay valid.
                _Parameters.Clear();
                foreach (ParameterDesp vd in fd._Parameters)
                {
                    _Parameters.Add(vd);
                }
                _ReturnType = fd._ReturnType;
                _Statements.Clear();
                foreach (StatementDesp sd in fd._Statements)
                {
                    _Statements.Add(sd);
                }
                _Variables.Clear();
                foreach (VariableDesp pd in fd._Variables)
                {
                    _Variables.Add(pd);
                }
                
            }
        }
    }
}
