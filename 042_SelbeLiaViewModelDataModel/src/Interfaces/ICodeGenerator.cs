using System;
using AlvaVio.Framework.Core.Services.Project.LongOperations;
using SelbeLia.View.Model.DataModel;

namespace SelbeLia.View.Model.Interfaces
{
    /// <summary>
    /// Генератор кода интерфейса оператора по модели представления.
    /// </summary>
    public interface ICodeGenerator
    {
        /// <summary>
        /// Каталог, в который записываются сгенерированные файлы.
        /// </summary>
        string OutputDirectory { get; set; }

        Action<ModelBridgeMessageEventArgs> WriteLog { get; set; }

        Action<ModelBridgeExceptionEventArgs> WriteException { get; set; }

        Features Features { get; }

        void Generate(Root root, ILongOperation longOperation = null);
    }

    /// <summary>
    /// Возможности генератора кода.
    /// </summary>
    public class Features
    {
    }
}
