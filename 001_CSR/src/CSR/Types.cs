namespace CSR
{
    public enum InOut
    {
        In,
        Out,
        InOut
    }

    public enum VariableType
    {
        Void,
        Bool,
        Byte,
        Int16
    }

    public enum KeyWord
    {
        If
    }

    public enum FunctionType
    {
        Fixed
    }

    /// <summary>
    /// Super nodes run on their own counter, SuperDuration; a Non_Interrupt action runs until its
    /// exit state holds.
    /// </summary>
    public enum ACTION_TYPE
    {
        Default,
        Super,
        Non_Interrupt
    }

    /// <summary>
    /// The code generator writes Teleport = KeyAction - 7, so Teleport1..3 are 8..10.
    /// </summary>
    public enum TribotKeyAction
    {
        None,
        GameEnd,
        FindObject,
        Deposit,
        Deposit2,
        Teleport1 = 8,
        Teleport2,
        Teleport3,
        TurnTo_0Deg,
        TurnTo_90Deg,
        TurnTo_180Deg,
        TurnTo_270Deg
    }

    /// <summary>
    /// The loaded AI's native function table; only its pointer is passed around.
    /// </summary>
    public struct AI_Fun
    {
    }
}
