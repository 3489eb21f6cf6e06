namespace Controllers.RT
{
    /// <summary>
    /// Limits of the controller that the current driver talks to: each driver fills them from the
    /// controller type (SetSystemAbility), the commands and the reading manager read them.
    /// </summary>
    public class SystemAbility
    {
        public int MaxNumberOfParameters;
        public int MaxNumberOfWritingParam;
        public int MaxContextSize;
        public int MaxNumberOfSerialTask;
        public int MaxNumberOfFbTask;
        public bool SupportVariableReplyLength;
    }
}
