using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Base;
using AlvaVio.Framework.Core.Services.Item.Persistance;
using AlvaVio.Framework.Core.Services.Item.ScaleType;
using SelbeLia.Scheme.Services;
using SelbeLia.Scheme.Services.ValueType;

namespace AlvaVio.Framework.UI.Services.Visual.Document.Persistance
{
    /// <summary>
    /// Постоянный класс типа 'CompileFBDServiceConfig'.
    /// </summary>
    [XmlRoot("CompileFBDService")]
    public class PersistCompileFBDServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'CompileDataTypeServiceConfig'.
    /// </summary>
    [XmlRoot("CompileDataTypeService")]
    public class PersistCompileDataTypeServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'PowerLineServiceConfig'.
    /// </summary>
    [XmlRoot("PowerLineService")]
    public class PersistPowerLineServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'RefServiceConfig'.
    /// </summary>
    [XmlRoot("RefService")]
    public class PersistRefServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'SFCServiceConfig'.
    /// </summary>
    [XmlRoot("SFCService")]
    public class PersistSFCServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'CompileSTServiceConfig'.
    /// </summary>
    [XmlRoot("CompileSTService")]
    public class PersistCompileSTServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'CompileLDServiceConfig'.
    /// </summary>
    [XmlRoot("CompileLDService")]
    public class PersistCompileLDServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'CompileSFCServiceConfig'.
    /// </summary>
    [XmlRoot("CompileSFCService")]
    public class PersistCompileSFCServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'ContactCoilServiceConfig'.
    /// </summary>
    [XmlRoot("ContactCoilService")]
    public class PersistContactCoilServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'CreateIOLinkServiceConfig'.
    /// </summary>
    [XmlRoot("CreateIOLinkService")]
    public class PersistCreateIOLinkServiceConfig : PersistItemServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'BasePOUServiceConfig': пути к узлам параметров, деклараций и схемы.
    /// </summary>
    [XmlRoot("BasePOUService")]
    public class PersistBasePOUServiceConfig : PersistItemServiceConfig
    {
        [XmlAttribute]
        public string Parameters;

        [XmlAttribute]
        public string Declarations;

        [XmlAttribute]
        public string Scheme;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (BasePOUServiceConfig)obj;
            if (Parameters != null)
                config.Parameters = ItemXPath.Parse(Parameters);
            if (Declarations != null)
                config.Declarations = ItemXPath.Parse(Declarations);
            if (Scheme != null)
                config.Scheme = ItemXPath.Parse(Scheme);
        }
    }

    [XmlRoot("POUTypeService")]
    public class PersistPOUTypeServiceConfig : PersistBasePOUServiceConfig
    {
        [XmlAttribute]
        public string Connections;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            if (Connections != null)
                ((POUTypeServiceConfig)obj).Connections = ItemXPath.Parse(Connections);
        }
    }

    [XmlRoot("POUDeclarationService")]
    public class PersistPOUDeclarationServiceConfig : PersistBasePOUServiceConfig
    {
    }

    [XmlRoot("POUUsageService")]
    public class PersistPOUUsageServiceConfig : PersistBasePOUServiceConfig
    {
    }

    /// <summary>
    /// Постоянный класс типа 'ValueTypeServiceConfig': свойства и связь задаются именами типов.
    /// </summary>
    [XmlRoot("ValueTypeService")]
    public class PersistValueTypeServiceConfig : PersistItemServiceConfig
    {
        [XmlAttribute]
        public string TypeProperty;

        [XmlAttribute]
        public string ValueProperty;

        [XmlAttribute]
        public string TypeLink;

        [XmlAttribute]
        public string IncrementProperty;

        [XmlAttribute]
        public string IncrementBasePath;

        [XmlAttribute]
        public bool DenyAutoConvert;

        [XmlAttribute]
        public bool RequestThemeValue;

        [XmlAttribute]
        public string ValueConverter;

        [XmlAttribute]
        public string UIValueTypeEditor;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (ValueTypeServiceConfig)obj;
            if (!string.IsNullOrEmpty(TypeProperty))
                config.TypeProperty = TypesManager.Instance.GetPropertyType(TypeProperty);
            if (!string.IsNullOrEmpty(ValueProperty))
                config.ValueProperty = TypesManager.Instance.GetPropertyType(ValueProperty);
            if (!string.IsNullOrEmpty(TypeLink))
                config.TypeLink = TypesManager.Instance.GetLinkType(TypeLink);
            if (!string.IsNullOrEmpty(IncrementProperty))
                config.IncrementProperty = TypesManager.Instance.GetPropertyType(IncrementProperty);
            if (!string.IsNullOrEmpty(IncrementBasePath))
                config.IncrementBasePath = ItemXPath.Parse(IncrementBasePath);
            if (!string.IsNullOrEmpty(ValueConverter))
                config.ValueConverter = TypesManager.Instance.GetTypeConverter(ValueConverter);
            config.DenyAutoConvert = DenyAutoConvert;
            config.RequestThemeValue = RequestThemeValue;
            config.UIValueTypeEditor = UIValueTypeEditor;
        }
    }

    /// <summary>
    /// Постоянный класс типа 'ScaleTypeServiceConfig'.
    /// </summary>
    [XmlRoot("ScaleTypeService")]
    public class PersistScaleTypeServiceConfig : PersistItemServiceConfig
    {
        [XmlAttribute]
        public string ScaleTypeItemPath;

        [XmlAttribute]
        public string ScaleSettingsLocalPath;

        [XmlAttribute]
        public string ArchiveTemplateSettingsLocalPath;

        public override void RestoreObject(object obj, object context)
        {
            base.RestoreObject(obj, context);
            var config = (ScaleTypeServiceConfig)obj;
            if (!string.IsNullOrEmpty(ScaleTypeItemPath))
                config.ScaleTypeItemPath = ItemXPath.Parse(ScaleTypeItemPath);
            if (!string.IsNullOrEmpty(ScaleSettingsLocalPath))
                config.ScaleSettingsLocalPath = ItemXPath.Parse(ScaleSettingsLocalPath);
            if (!string.IsNullOrEmpty(ArchiveTemplateSettingsLocalPath))
                config.ArchiveTemplateSettingsLocalPath = ItemXPath.Parse(ArchiveTemplateSettingsLocalPath);
        }
    }
}
