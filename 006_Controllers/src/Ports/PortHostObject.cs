/*
 * A COM-visible property host for a port that adds nothing to CompositeHostObject;
 * PortType.CreateHostObject creates it and sets its Instance.
 */
using System;
using FB.TreeStruct;
using AlvaVio.Library;
using System.Runtime.InteropServices;

namespace Controllers.Ports
{
    /// <summary>
    /// Хост-объект описания порта
    /// </summary>
    [Guid("AB3DE915-D495-4600-9703-E5A42F8AF143")]
    [ComVisible(true)]
    [Serializable]
    public class PortHostObject : CompositeHostObject
    {
        public PortHostObject() : base()
        {
        }
    }
}
