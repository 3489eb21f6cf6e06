namespace AlvaVio.Library.Property.Inheritance
{
    /// <summary>
    /// Объект настроек, участвующий в наследовании значений (InheritTreeHelper связывает его с родителем).
    /// </summary>
    public interface IInheritable
    {
    }
}
