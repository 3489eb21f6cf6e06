using System;
using SelbeLia.Hlp;

namespace FB.VisualFB
{
    /// <summary>
    /// Атрибут класса, позволяющий для наследника указать тип визуального компонента для портирования атрибута в
    /// рантайм.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    [Obsolete("Use: VisualControlsAttribute")]
    public class VisualFBAttribute : Attribute
    {
        /// <summary>
        /// Указывает тип класса пользовательского компонента, поставляемого ФБ.
        /// Класс пользовательского элемента должен наследоваться от VisualControlBase
        /// </summary>
        private readonly Type _visualControlType;
        /// <summary>
        /// Тип класса пользовательского компонента
        /// </summary>
        public Type VisualControlType { get { return _visualControlType; } }
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="visualControlType">Тип класса пользовательского компонента</param>
        public VisualFBAttribute(Type visualControlType)
        {
            // The type is stored as given; nothing here checks that it derives from
            // VisualControlBase.
            _visualControlType = visualControlType;
        }
    }

    /// <summary>
    /// Описание переменной визуализации
    /// </summary>
    public class VisualPinDef : PinDef
    {
        /// <summary>
        /// Scan-manager ID of this pin on the control side, passed as the target when proxies
        /// connect and disconnect.
        /// </summary>
        public int VisualPinID;
        public int OtherCompProxyPinID;

        public VisualPinDef() 
            : base()
        { 
        }
    }
}
