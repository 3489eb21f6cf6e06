using System;
using FB.TreeStruct;
using System.Runtime.InteropServices;

namespace Controllers.ModuleTypes
{
    /// <summary>
    /// Класс объекта, который хостит модуль. Через FBHostObject дает доступ к FB и проч.
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("8E49C6CE-95D1-4370-95C2-5B0ECC2EA6F9")]
    public class ModuleHostObject : FBHostObject
    {
        
    }
}
