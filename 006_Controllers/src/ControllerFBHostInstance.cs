using System;
using FB.TreeStruct;
using Controllers.Configuration;

namespace Controllers
{
    using SelbeLiaLib;

    /// <summary>
    /// Abstract base for controller function-block hosts; it only passes the type ID through to
    /// FBHostInstance.
    /// </summary>
    [Serializable]
    public abstract class ControllerFBHostInstance : FBHostInstance 
    {
        public ControllerFBHostInstance(string typeID) 
            :base(typeID)
        {
        }

        /// <summary>
        /// Запись задачи о данном объекте в конфигурации контроллера; модули дают свою.
        /// </summary>
        public virtual ItemConfig CreateItemConfig(TaskConfig task)
        {
            return new ItemConfig(task);
        }
    }
}
