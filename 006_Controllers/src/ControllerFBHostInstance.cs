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
    }
}
