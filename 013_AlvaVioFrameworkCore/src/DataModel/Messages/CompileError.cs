namespace AlvaVio.Framework.Core.DataModel.Messages
{
    /// <summary>
    /// Ошибка компиляции: текст, код и место (модуль, часть, "строка;столбец").
    /// </summary>
    public class CompileError
    {
        public CompileError()
        {
        }

        public CompileError(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public CompileError(string errorMessage, string module, string shortModule, object tag)
        {
            ErrorMessage = errorMessage;
            Module = module;
            ShortModule = shortModule;
            Tag = tag;
        }

        public string ErrorMessage { get; set; }

        public string Code { get; set; }

        public string Module { get; set; }

        public string ShortModule { get; set; }

        public string Declaration { get; set; }

        public string Part { get; set; }

        public string Place { get; set; }

        public object Tag { get; set; }

        /// <summary>
        /// Добавляет в errors ошибку message об элементе item
        /// </summary>
        public static void AddError(Instances.ItemInstance item, ErrorCollection errors, string message)
        {
            errors.Add(SystemMessage.GetMessage(new CompileError(message) { Tag = item }, "SelbeLia.Program.POUType"));
        }

        public override string ToString()
        {
            return ErrorMessage;
        }
    }
}
