/*
 * Defines three task types: a serial-module task, an Ethernet-module task and an upper-level
 * connection task. Each is built from a ControllerConfig and a CompositeInstance, and the serial
 * and upper-level tasks cast that instance to the port type they serialize. The serial task writes
 * its port settings after the base task settings and passes the controller's shared binary writer
 * to the extended settings. The upper-level task forces its serial framing before writing the RS
 * settings, followed by a zero int.
 */
using System.IO;
using System.Xml.Serialization;
using FB;
using FB.TreeStruct;
using AlvaVio.Library;
using SelbeLia.Hlp;
using SelbeLiaLib;
using FB.TreeStruct.Properties.Config;
using Controllers.ModuleTypes;
using Controllers.Ports;
namespace Controllers.Configuration
{
    /// <summary>
    /// Задача последовательного интерфейса
    /// </summary>
    public class TaskSerial : TaskController
    {
        [XmlIgnore] public PortInstance InterfaceOptions;

        public TaskSerial()
        {

        }
        /// <summary>
        /// The instance must be a PortInstance, or the cast throws InvalidCastException.
        /// </summary>
        public TaskSerial(ControllerConfig config, CompositeInstance instance) : base(config)
        {
            TaskType = TaskTypes.SerialModules;
            InterfaceOptions = (PortInstance) instance;        
        }
    

        public override void WriteTaskSettings(BinaryWriter w)
        {
            base.WriteTaskSettings(w);
            // The port block follows the base settings, so a reader meets the settings in this
            // order.
            InterfaceOptions.WriteBinaryConfig(w);
        }

        public override void WriteTaskExtendedSettings(BinaryWriter w)
        {
            // Only the port's extended config is written here; the base class's extended settings
            // are not called.
            InterfaceOptions.WriteBinaryExtendedConfig(w, _config.BinaryWriter);
        }

        /// <summary>
        /// Always non-empty, whatever items the task holds.
        /// </summary>
        public override bool IsEmpty=>false;
    }

    public class TaskEthernet : TaskController
    {

        public TaskEthernet()
        {

        }
        /// <summary>
        /// The instance argument is not stored; only the task type is set.
        /// </summary>
        public TaskEthernet(ControllerConfig config, CompositeInstance instance) : base(config)
        {
            TaskType = TaskTypes.EthernetModules;
    
        }
    }

    public class TaskUpLevelConnection : TaskConfig
    {
        public RSInstance InterfaceOptions;

        public TaskUpLevelConnection()
        {
        }

        /// <summary>
        /// The instance must be an RSInstance, or the cast throws InvalidCastException.
        /// </summary>
        public TaskUpLevelConnection(ControllerConfig config, CompositeInstance instance) : base(config)
        {
            TaskType = TaskTypes.UpLevelConnection;
            InterfaceOptions = (RSInstance)instance;
        }

        public override void WriteTaskBody(BinaryWriter w)
        {
            //В параметрах с точки зрения мнемосхемы указаны неверное кол-во бит и обязательный стоп бит,
            //параллельно в настройках протоколов задание этих параметров позволяется, что ведет к исключению. 
            //Заменяем в конфигурации на фиксированные параметры(8 бит, 1 стоп бит).
            InterfaceOptions.BitCount = RSInstance.BitCountEnum.v8;
            // These assignments change the shared RSInstance itself, so the fixed values stay set
            // after writing.
            InterfaceOptions.StopBits = RSInstance.StopBitsEnum.v1;  

            InterfaceOptions.WriteBinaryConfig(w);			
            w.Write(0); // место для опций модуля
        }

        /// <summary>
        /// Always non-empty, whatever items the task holds.
        /// </summary>
        public override bool IsEmpty => false;
    }
}
