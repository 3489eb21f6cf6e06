using System;
using System.Runtime.InteropServices;

namespace FB
{
    /// <summary>
    /// Базовый класс функциональных блоков реального времени, карта пинов которых строится
    /// программно (в CreatePinMap наследника) и может меняться (BeginInit/EndInit, RecreatePinMap).
    /// </summary>
    [Serializable]
    [ComVisible(true)]
    [Guid("B53B331A-5C9D-401B-83F6-837664EC2C46")]
    public class DynamicFBBase : FBBase
    {
    }
}
