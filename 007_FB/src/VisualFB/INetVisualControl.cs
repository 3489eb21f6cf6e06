namespace FB.VisualFB
{
    /// <summary>
    /// Implemented by visual controls that show a function block and react to its pin values.
    /// </summary>
    public interface INetVisualControl
    {
        /// <summary>
        /// Добавляет к RID отображаемого объекта. 
        /// </summary>
        string VisualFBRid { get; set; }

        /// <summary>
        /// Событие, генерируемое при получении нового значения на контактах модуля.
        /// </summary>
        void OnPinReceive(int pinID, bool valueChanged);
    }
}
