using System;

namespace AlvaVio.Library.Designers
{
    /// <summary>
    /// Виды редакторов, которыми может редактироваться свойство.
    /// </summary>
    public enum EditorTypes
    {
        КоммуникационныйПорт
    }

    /// <summary>
    /// Отмечает свойство видом редактора, которым его правят.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class EditorRatingAttribute : Attribute
    {
        public EditorRatingAttribute(EditorTypes editorType)
        {
            EditorType = editorType;
        }

        public EditorTypes EditorType { get; }
    }
}
