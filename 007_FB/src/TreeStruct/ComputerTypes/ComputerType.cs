namespace FB.TreeStruct.ComputerTypes
{
    /// <summary>Тип компьютера.</summary>
    /// <remarks>Коллекций созданных объектов не содержит.</remarks>
    public class ComputerType : ItemType
    {
        /// <summary>Создает экземпляр класса ComputerType.</summary>
        public ComputerType()
        {
        }

        /// <summary>Вид.</summary>
        public override ItemKind Kind
        {
            get
            {
                // Looking up items of kind Computer finds this type; ComputerHostObject depends on
                // that.
                return ItemKind.Computer;
            }
        }

        /// <summary>Создает хост-объект компьютера (экземпляр он создает сам).</summary>
        public override object CreateHostObject()
        {
            return new ComputerHostObject();
        }

        /// <summary>Создает экземпляр объекта.</summary>
        public override ItemInstance CreateInstance()
        {
            // The new instance carries this type's TypeID, which links it back to its type.
            return new ComputerInstance(TypeID);
        }
    }
}
