namespace AlvaVio.Framework.Core.Services.Visual
{
    using DataModel.Instances;
    using global::System.Collections.Generic;


    /// <summary>
    /// Gives the editor control and panels for a visual type; call GetEditor only when HasEditor is
    /// true.
    /// </summary>
    public interface IEditorAdapter
    {
        /// <summary>
        /// The returned editor is IDisposable; the caller owns it and must dispose it.
        /// </summary>
        bool HasEditor();

        /// <summary>
        /// Создает контрол для редактирования
        /// </summary>
        /// <param name="instance">Объект для редактирования</param>
        /// <returns></returns>
        global::System.IDisposable GetEditor(VisualInstance instance);

        DataModel.Types.VisualType GetVisualType();

        IEnumerable<HostPanel> GetPanels();
    }
}
