/*
 * Computer item instance: it passes the type identifier unchanged to the composite base and adds
 * only a fixed kind.
 */
namespace FB.TreeStruct.ComputerTypes
{
    /// <summary>Экземпляр компьютера.</summary>
    public class ComputerInstance : CompositeInstance
    {
        /// <summary>Создает экземпляр класса ComputerInstance.</summary>
        /// <param name="typeID">Идентификатор типа.</param>
        public ComputerInstance(string typeID)
            : base(typeID) 
        {          
        }

        /// <summary>Вид.</summary>
        public override ItemKind Kind
        {
            get
            {
                // Fixed whatever typeID is given, matching the kind the computer type reports.
                return ItemKind.Computer;
            }
        }
    }
}
