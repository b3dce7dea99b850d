/*
 * Holds the state-machine model of an AI: each node pairs a state, which is a set of sensor
 * ranges, with an action, which is a set of actuator values plus extra settings. Sensors and
 * actuators refer to board pins only by their index into AI_Manager.Sensors and
 * AI_Manager.Actions, so those lists must keep their order while nodes exist. Init fills a node
 * from those lists, GenerateStateString turns a state into C condition text, and each Clone copies
 * down to the individual sensor and actuator entries.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace CSR
{
    /// <summary>
    /// One sensor's accepted range, inclusive at both ends as GenerateStateString writes it; index
    /// selects the pin in AI_Manager.Sensors.
    /// </summary>
    [Serializable]
    public class SM_Sensor
    {
        public int ValMin, ValMax;
        public int index;
        public SM_Sensor Clone()
        {
            SM_Sensor ret = new SM_Sensor();
            ret.ValMin = ValMin;
            ret.ValMax = ValMax;
            ret.index = index;
            return ret;
        }
        public SM_Sensor()
        {
            ValMin = 0;
            ValMax = 0;
            index = 0;
        }
    }
    /// <summary>
    /// The value given to the actuator at position index in AI_Manager.Actions.
    /// </summary>
    [Serializable]
    public class SM_Acuator
    {
        public int val, index;
        public SM_Acuator Clone()
        {
            SM_Acuator ret = new SM_Acuator();
            ret.val = val;
            ret.index = index;
            return ret;
        }
        public SM_Acuator()
        {

            val = 0;
            index = 0;
        }
    }

    [Serializable]
    public class SM_State
    {
        /// <summary>
        /// XmlSerializer writes the space of this name as _x0020_ (Sensores_x0020_Ranage); keep the
        /// text, as saved files depend on it.
        /// </summary>
        [XmlArray("Sensores Ranage")]
        [XmlArrayItem("Sennsor", typeof(SM_Sensor))]
        public List<SM_Sensor> sensors;
        public string Name;
        /// <summary>
        /// Extra C condition text from the user; it joins the generated condition only when
        /// GenerateStateString gets bAdv true.
        /// </summary>
        public string Adv_State;
        /// <summary>
        /// Operator text placed verbatim between the tests, &amp;&amp; by default.
        /// </summary>
        public string AndOr;

        public SM_State()
        {
            sensors = new List<SM_Sensor>();
            Adv_State = "";
            AndOr = "&&";
        }
        /// <summary>
        /// Appends one full-range entry per sensor pin, indexed from 0 upward. It does not clear
        /// the list first, so it belongs on a freshly made state.
        /// </summary>
        public void Init()
        {
            int i;
            SM_Sensor sensor;

            for (i = 0; i < AI_Manager.Sensors.Count; i++)
            {
                sensor = new SM_Sensor();
                sensor.index = i;
                sensor.ValMin = AI_Manager.Sensors[i].Min;
                sensor.ValMax = AI_Manager.Sensors[i].Max;
                sensors.Add(sensor);
            }
        }
        public override string ToString()
        {
            if (Name == null)
                return base.ToString();
            else
                return Name;
        }
        /// <summary>
        /// The condition as C text in parentheses: one range test per sensor whose range is
        /// narrower than the sensor's Min..Max, joined by AndOr, with Adv_State joined too when
        /// bAdv is set and it isn't empty. A state that narrows nothing is always true.
        /// </summary>
        public string GenerateStateString(bool bAdv)
        {
            List<string> tests = new List<string>();
            foreach (SM_Sensor sensor in sensors)
            {
                // sensor.index must be a valid position in AI_Manager.Sensors, or the indexer
                // throws.
                ParameterDesp pin = AI_Manager.Sensors[sensor.index];
                // A full-range entry adds no test. With a pin P ranging 0..100, an entry of
                // 20..100 yields (P>=20 && P<=100), while an entry of 0..100 is skipped.
                if (sensor.ValMin > pin.Min || sensor.ValMax < pin.Max)
                    tests.Add("(" + pin.Name + ">=" + sensor.ValMin + " && " + pin.Name + "<=" + sensor.ValMax + ")");
            }
            if (bAdv && !string.IsNullOrWhiteSpace(Adv_State))
                tests.Add("(" + Adv_State + ")");
            if (tests.Count == 0)
                return "(1)";
            // Two tests a and b with AndOr "&&" give ((a) && (b)).
            return "(" + string.Join(" " + AndOr + " ", tests) + ")";
        }
        /// <summary>
        /// Builds new SM_Sensor objects, so changing the copy's ranges leaves this state alone.
        /// </summary>
        public SM_State Clone()
        {
            SM_State ret = new SM_State();
            ret.Name = Name;
            ret.Adv_State = Adv_State;
            ret.AndOr = AndOr;

            SM_Sensor ss, ss1;
            for (int i = 0; i < sensors.Count; i++)
            {
                ss1 = sensors[i];
                ss = new SM_Sensor();
                ss.ValMin = ss1.ValMin;
                ss.ValMax = ss1.ValMax;
                ss.index = ss1.index;
                ret.sensors.Add(ss);
            }
            return ret;
        }
    }
    /// <summary>
    /// What a node does: actuator values, the name of an exit state, an action type, extra user
    /// text, a duration and a key action.
    /// </summary>
    [Serializable]
    public class SM_Action
    {
        [XmlArrayItem("Action", typeof(SM_Acuator))]
        [XmlArray("Actions")]
        public List<SM_Acuator> actuators;
        public string Name;
        public string ExitState;
        public ACTION_TYPE type;
        public string Adv_Action;
        public string State_Action;
        public int Duration;
        public TribotKeyAction KeyAction;

        public SM_Action()
        {
            actuators = new List<SM_Acuator>();
            type = ACTION_TYPE.Default;
            Adv_Action = State_Action = "";
            Duration = 0;
            KeyAction = TribotKeyAction.None;
        }
        public override string ToString()
        {
            if (Name == null)
                return base.ToString();
            else
                return Name;
        }
        /// <summary>
        /// Actuator entries are rebuilt one by one; the other fields are values, enums or strings,
        /// so the copy is independent.
        /// </summary>
        public SM_Action Clone()
        {
            SM_Action ret = new SM_Action();
            ret.Adv_Action = Adv_Action;
            ret.State_Action = State_Action;
            ret.Duration = Duration;
            ret.ExitState = ExitState;
            ret.KeyAction = KeyAction;
            ret.Name = Name;
            ret.type = type;
            SM_Acuator aa, aa1;
            for (int i = 0; i < actuators.Count; i++)
            {
                aa1 = actuators[i];
                aa = new SM_Acuator();
                aa.val = aa1.val;
                aa.index = aa1.index;
                ret.actuators.Add(aa);
            }
            return ret;
        }
     }
    [Serializable]
    public class SM_Node
    {
        public string Name;
        public int Level;
        public int Index;
        public bool IsLeaf;
        public SM_State State;
        public SM_Action Action;

        public SM_Node()
        {
            Level = 0;
            Index = 0;
            IsLeaf = false;
            State = new SM_State();
            Action = new SM_Action();
        }
        /// <summary>
        /// Appends one actuator per action pin, set to that pin's Min, and one full-range sensor
        /// per sensor pin. Like SM_State.Init it does not clear first, so call it once on a new
        /// node.
        /// </summary>
        public void Init()
        {
            int i;
            SM_Acuator act;
            SM_Sensor sensor;
            for (i = 0; i < AI_Manager.Actions.Count; i++)
            {
                act = new SM_Acuator();
                act.index = i;
                act.val = AI_Manager.Actions[i].Min;
                Action.actuators.Add(act);
            }
            for (i = 0; i < AI_Manager.Sensors.Count; i++)
            {
                sensor = new SM_Sensor();
                sensor.index = i;
                sensor.ValMin = AI_Manager.Sensors[i].Min;
                sensor.ValMax = AI_Manager.Sensors[i].Max;
                State.sensors.Add(sensor);
            }            
        }
        /// <summary>
        /// State and Action are cloned as well, so the copy shares no mutable object with this
        /// node.
        /// </summary>
        public SM_Node Clone()
        {
            SM_Node ret = new SM_Node();
            ret.Name = Name;
            ret.Index = Index;
            ret.IsLeaf = IsLeaf;
            ret.Level = Level;
            ret.State = State.Clone();
            ret.Action = Action.Clone();
            return ret;
        }
     }
    

    /// <summary>
    /// A saved AI: the team, the board's pins, the user's extra C code and the nodes of Game0.
    /// </summary>
    [Serializable]
    public class SM_AI
    {
        public string TeamName;
        public MotherBoard_Interface MB_Interface;
        public string AdvFunction;
        public List<SM_Node> Nodes0;
        public FunctionDesp Game0;
        public FunctionDesp OnTimerFunc;

        public SM_AI()
        {
            MB_Interface = new MotherBoard_Interface();
            Nodes0 = new List<SM_Node>();
            Game0 = new FunctionDesp();
            OnTimerFunc = new FunctionDesp();
        }
    }

    /// <summary>
    /// The board's pins, split into input, output and in/out lists.
    /// </summary>
    [Serializable]
    public class MotherBoard_Interface 
    {
        /// <summary>
        /// Each array and its items use the same element name, so an input pin is written as an
        /// InputPins element nested inside InputPins.
        /// </summary>
        [XmlArray("InputPins")]
        [XmlArrayItem("InputPins", typeof(ParameterDesp))]
        public List<ParameterDesp> InputPins;        
        [XmlArray("OutputPins")]
        [XmlArrayItem("OutputPins", typeof(ParameterDesp))]
        public List<ParameterDesp> OutputPins;
        [XmlArray("InOutPins")]
        [XmlArrayItem("InOutPins", typeof(ParameterDesp))]
        public List<ParameterDesp> InOutPins;
        public MotherBoard_Interface()
        {
            InputPins = new List<ParameterDesp>();
            OutputPins = new List<ParameterDesp>();
            InOutPins = new List<ParameterDesp>();
        }

    }

}
