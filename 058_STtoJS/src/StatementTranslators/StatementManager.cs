namespace STtoJS.StatementTranslators
{
    /// <summary>
    /// Statements Manager.
    /// </summary>
    public class StatementManager
    {
        #region FOR STATEMENT

        /// <summary>
        /// Variable name of loop step.
        /// </summary>
        private const string LoopVarName = "__LoopVar";

        /// <summary>
        /// Loop step index
        /// </summary>
        private int LoopVarIndex;

        #endregion

        #region EXPRESSIONS

        public const string EnoTempValueName = "__TempValueEnO";

        private StatementManager()
        {
        }

        /// <summary>
        /// Gets or sets the current expression manager.
        /// </summary>
        /// <value>
        /// The current expression manager.
        /// </value>
        public static StatementManager CurrentManager { get; private set; } = new StatementManager();

        #region FOR STATEMENT

        /// <summary>
        /// Gets the loop step variable.
        /// </summary>
        public string GetLoopVar()
        {
            // For example, index 2 gives "__LoopVar2".
            return LoopVarName + LoopVarIndex;
        }

        /// <summary>
        /// Increments the Loop-step variable index
        /// </summary>
        public void IncLoopVarIndex()
        {
            // Each loop translator must call this before GetLoopVar and call DecLoopVarIndex
            // afterwards, so that nesting depth maps to a unique name.
            LoopVarIndex++;
        }

        /// <summary>
        /// Decrements the Loop-step variable index
        /// </summary>
        public void DecLoopVarIndex()
        {
            LoopVarIndex--;
        }

        #endregion

        #region ExpressionManager


        /// <summary>
        /// Name of temporary RHS variable.
        /// </summary>
        private const string StackTempValueName = "__StackTempValue";

        /// <summary>
        /// Gets the current temporary variable.
        /// </summary>
        /// <value>
        /// The current temporary variable.
        /// </value>
        public string CurTempVar { get; set; }

        /// <summary>
        /// Index of temporary RHS variable.
        /// </summary>
        private int TempVarIndex;
        public const string TrashValueName = "TRASH";
        /// <summary>
        /// Gets the temporary variable.
        /// </summary>
        /// <returns>Name of temp var.</returns>
        public string GetTempVar()
        {
            // Returns the current name, then advances the index; the name is also kept in
            // CurTempVar. For example, index 0 yields "__StackTempValue0".
            return CurTempVar = StackTempValueName + TempVarIndex++;
        }

        /// <summary>
        /// Resets the index of temporary variable.
        /// </summary>
        public void ResetTempVar()
        {
            // Called at the start of each IF branch, so names are reused across branches.
            TempVarIndex = 0;
        }



        #endregion
        #endregion
    }
}
