using System.Collections.Generic;

namespace CSR
{
    /// <summary>
    /// Holds the current AI and the pin lists that SM_Sensor.index and SM_Acuator.index point
    /// into.
    /// </summary>
    public static class AI_Manager
    {
        private static SM_AI _AI;
        public static List<ParameterDesp> Sensors = new List<ParameterDesp>();
        public static List<ParameterDesp> Actions = new List<ParameterDesp>();

        /// <summary>
        /// Setting the AI rebuilds Sensors (input pins, then in-out pins) and Actions (output
        /// pins, then in-out pins) from its board.
        /// </summary>
        public static SM_AI AI
        {
            get
            {
                return _AI;
            }
            set
            {
                _AI = value;
                Sensors = new List<ParameterDesp>(value.MB_Interface.InputPins);
                Sensors.AddRange(value.MB_Interface.InOutPins);
                Actions = new List<ParameterDesp>(value.MB_Interface.OutputPins);
                Actions.AddRange(value.MB_Interface.InOutPins);
            }
        }

        /// <summary>
        /// The state of Nodes0 with that name, or null.
        /// </summary>
        public static SM_State FindState(string name)
        {
            foreach (SM_Node node in _AI.Nodes0)
                if (node.State.Name == name)
                    return node.State;
            return null;
        }
    }
}
