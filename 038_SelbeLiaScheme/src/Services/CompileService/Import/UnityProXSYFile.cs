/*
 * Maps a variables-exchange XML document onto project items. XmlSerializer fills these classes,
 * then UnityProXSYFile.Import walks the result and creates or updates items. Derived types go into
 * the project library's UserTypes folder, and function blocks and functions, both read through
 * VariablesExchangeFileFBSource, go into FunctionBlocks and Functions. Data-block variables go
 * into the Declarations folder of the item that owns the calling service. The type, POU, field,
 * parameter and declaration imports look up a child by display name first and insert it only when
 * it is missing, so importing the same file again updates those items instead of adding copies.
 */
using System.Text;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Services.ValueType;
using SelbeLia.Types;

namespace SelbeLia.Scheme.Services.CompileService.Import
{
    #region Форматы данных

    #region Формат sys.xsy для импорта в SelbeLia 4D
    /// <summary>
    /// Root element. Each array is filled from repeated child elements of the given name that sit
    /// directly under the root. When a file has none of them the array stays null, which is why
    /// Import tests each one before use.
    /// </summary>
    [XmlRoot("VariablesExchangeFile")]
    [XmlType(AnonymousType = true)]
    public class UnityProXSYFile
    {
        [XmlElement("DDTSource")]
        public VariablesExchangeFileDDTSource[] DDTSources;

        [XmlElement("FBSource")]
        public VariablesExchangeFileFBSource[] FBSources;

        /// <summary>
        /// Functions reuse the function block class, and Import tells them apart only by the folder
        /// and ItemType it passes in.
        /// </summary>
        [XmlElement("FunctionSource")]
        public VariablesExchangeFileFBSource[] FunctionSources;

        /// <summary>
        /// Data blocks carry only variable declarations, and those are imported one variable at a
        /// time.
        /// </summary>
        [XmlElement("dataBlock")]
        public VariablesExchangeFileDataBlock[] DataBlocks;

        /// <summary>
        /// Runs the four sections in a fixed order: user types, then function blocks, then
        /// functions, then data blocks. The project library is reached through the path
        /// LibraryRoot/ProjectLibrary under the project root.
        /// </summary>
        public void Import(BaseCachedFormService service)
        {
            var project = service.ItemInstance.ProjectInstance;
            var projectLibrary = project.RootItem.FindChildByRefName("LibraryRoot/ProjectLibrary");
            if (DDTSources != null)
            {
                // The folder is fetched or created only when the section is present, so a file
                // without derived types adds no UserTypes folder.
                var types = projectLibrary.ManagementService.GetOrInsertChild("UserTypes", true);
                foreach (var typeSrc in DDTSources)
                {
                    typeSrc.Import(types);
                }
            }
            if (FBSources != null)
            {
                var functionBlocksFolder = projectLibrary.ManagementService.GetOrInsertChild("FunctionBlocks", true);
                foreach (var fbSrc in FBSources)
                {
                    // The ItemType argument decides the kind of a newly inserted POU. The same
                    // parse class serves functions below with SchemeTypes.FunctionST.
                    fbSrc.Import(functionBlocksFolder, SchemeTypes.FunctionBlockST);
                }
            }
            if (FunctionSources != null)
            {
                var functionsFolder = projectLibrary.ManagementService.GetOrInsertChild("Functions", true);
                foreach (var fncSrc in FunctionSources)
                {
                    fncSrc.Import(functionsFolder, SchemeTypes.FunctionST);
                }
            }
            if (DataBlocks != null)
            {
                // Unlike the other sections, declarations are placed under service.ItemInstance,
                // not under the project library.
                var declarationFolder = service.ItemInstance.ManagementService.GetOrInsertChild("Declarations", true);
                foreach (var fncSrc in DataBlocks)
                {
                    // A data block with no variables elements leaves variables null and is
                    // skipped.
                    if (fncSrc.variables != null)
                    foreach (var variablesExchangeFileDataBlockVariables in fncSrc.variables)
                    {
                        variablesExchangeFileDataBlockVariables.Import(declarationFolder);
                    }
                }
            }
            // Runs once, after every section has been imported, so a single refresh covers all
            // inserted and changed items.
            project.ProjectCacheService.RefreshCache();
        }
    }

    /// <summary>
    /// Derived data type read from a DDTSource element. When the array element holds text, the type
    /// is imported as an array type built from that text. Otherwise the structure element's
    /// variables become struct fields.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileDDTSource
    {

        private VariablesExchangeFileDDTSourceAttribute attributeField;

        private VariablesExchangeFileDDTSourceVariables[] structureField;

        private string arrayField;

        private string dDTNameField;

        /// <summary>
        /// Parsed as decimal, so a version attribute that is not a number makes deserialization
        /// fail.
        /// </summary>
        private decimal versionField;

        private string dateTimeField;

        public VariablesExchangeFileDDTSourceAttribute attribute
        {
            get
            {
                return this.attributeField;
            }
            set
            {
                this.attributeField = value;
            }
        }

        /// <summary>
        /// The structure element wraps repeated variables elements, and XmlArrayItem maps each one
        /// to an entry. An empty structure element gives an empty array; a missing one leaves null.
        /// </summary>
        [XmlArrayItem("variables", IsNullable = false)]
        public VariablesExchangeFileDDTSourceVariables[] structure
        {
            get
            {
                return this.structureField;
            }
            set
            {
                this.structureField = value;
            }
        }

        /// <summary>
        /// Array description text, passed unchanged to ValueTypeService.CreateArrayType. Any
        /// non-empty value switches Import to the array path.
        /// </summary>
        public string array
        {
            get
            {
                return this.arrayField;
            }
            set
            {
                this.arrayField = value;
            }
        }

        [XmlAttribute]
        public string DDTName
        {
            get
            {
                return this.dDTNameField;
            }
            set
            {
                this.dDTNameField = value;
            }
        }

        [XmlAttribute]
        public decimal version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        [XmlAttribute]
        public string dateTime
        {
            get
            {
                return this.dateTimeField;
            }
            set
            {
                this.dateTimeField = value;
            }
        }

        /// <summary>
        /// Creates the type on first import and updates it on later ones. Fields listed in the file
        /// are added or retyped, while fields already on the type but absent from the file are left
        /// in place.
        /// </summary>
        public void Import(ItemInstance typesItem)
        {
            var type = typesItem.FindChildByDisplayName(DDTName);
            if (type == null)
            {
                // The kind is chosen only when inserting. An existing child with the same display
                // name is reused as it is, so a later import does not change its kind.
                var typeKind = !string.IsNullOrEmpty(array)?SchemeTypes.Array:SchemeTypes.Struct;
                type = typesItem.ManagementService.InsertChild(typeKind, DDTName);
            }
            var valCache = type.GetService<ValueTypeService>();
            if (!string.IsNullOrEmpty(array))
            {
                // On the array path the structure list is not read at all.
                valCache.CreateArrayType(array);
            }
            else
            {
                if (structure != null)
                    foreach (var variablesExchangeFileDDTSourceVariables in structure)
                    {
                        // Fields are matched by display name. If the list names a field twice, the
                        // second entry's typeName is the one that remains.
                        var field = type.FindChildByDisplayName(variablesExchangeFileDDTSourceVariables.name);
                        if (field == null)
                        {
                            field = type.ManagementService.InsertChild(SchemeTypes.StructField,
                                variablesExchangeFileDDTSourceVariables.name);
                        }
                        var fieldValCache = field.GetService<ValueTypeService>();
                        // The type is stored as its text from the file; for example, a field Speed
                        // with typeName INT gets the type string INT.
                        fieldValCache.ValueTypeString = variablesExchangeFileDDTSourceVariables.typeName;
                    }
            }
        }
    }

    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileDDTSourceAttribute
    {

        private string nameField;

        private string valueField;

        [XmlAttribute]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttribute]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    /// <summary>
    /// One struct field, given by its name and its type written as text.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileDDTSourceVariables
    {

        private string nameField;

        private string typeNameField;

        [XmlAttribute]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttribute]
        public string typeName
        {
            get
            {
                return this.typeNameField;
            }
            set
            {
                this.typeNameField = value;
            }
        }
    }

    /// <summary>
    /// Function block or function source. Parameter groups, local variable groups and program
    /// bodies each come as repeated elements directly under the source element, and each group
    /// element in turn holds repeated variables elements.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSource
    {

        private string nameOfFBTypeField;

        private decimal versionField;

        private string dateTimeField;

        /// <summary>
        /// Return type text. When the attribute is absent, the Result parameter is left untouched.
        /// </summary>
        [XmlAttribute]
        public string resultType;

        [XmlElement("FBProgram", typeof(VariablesExchangeFileFBSourceFBProgram))]
        public VariablesExchangeFileFBSourceFBProgram[] FBPrograms;

        [XmlElement("VariablesExchangeFileFBSourceAttribute", typeof(VariablesExchangeFileFBSourceAttribute))]
        public VariablesExchangeFileFBSourceAttribute[] attributes;

        [XmlElement("inOutParameters", typeof(VariablesExchangeFileFBSourceInOutParameters))]
        public VariablesExchangeFileFBSourceInOutParameters[] inOutParameters;

        [XmlElement("inputParameters", typeof(VariablesExchangeFileFBSourceInputParameters))]
        public VariablesExchangeFileFBSourceInputParameters[] inputParameters;

        [XmlElement("outputParameters", typeof(VariablesExchangeFileFBSourceOutputParameters))]
        public VariablesExchangeFileFBSourceOutputParameters[] outputParameters;

        [XmlElement("privateLocalVariables", typeof(VariablesExchangeFileFBSourcePrivateLocalVariables))]
        public VariablesExchangeFileFBSourcePrivateLocalVariables[] privateLocalVariables;

        [XmlAttribute()]
        public string nameOfFBType
        {
            get
            {
                return this.nameOfFBTypeField;
            }
            set
            {
                this.nameOfFBTypeField = value;
            }
        }

        [XmlAttribute()]
        public decimal version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        [XmlAttribute()]
        public string dateTime
        {
            get
            {
                return this.dateTimeField;
            }
            set
            {
                this.dateTimeField = value;
            }
        }

        /// <summary>
        /// Builds or updates one POU under fbsItem. It writes the body text first, then fills the
        /// Parameters folder with inputs, outputs and in/outs in that order, then places local
        /// variables under Declarations. The pouType argument matters only when the POU is created.
        /// </summary>
        public void Import(ItemInstance fbsItem, ItemType pouType)
        {
            var pou = fbsItem.FindChildByDisplayName(nameOfFBType);
            if (pou == null)
            {
                pou = fbsItem.ManagementService.InsertChild(pouType, nameOfFBType);
            }
            var pouTypeService = pou.GetService<POUTypeService>();

            // Program bodies are joined back to back with no separator. Two FBProgram elements
            // with STSource "A:=1;" and "B:=2;" give "A:=1;B:=2;".
            var algoritm = new StringBuilder();
            if (FBPrograms != null)
            {
                foreach (var program in FBPrograms)
                {
                    algoritm.Append(program.STSource);
                }
            }
            // Written even when no FBProgram is present; the body text then becomes an empty
            // string and any earlier text is replaced.
            pouTypeService.AlgoritmInstance.SetProperty("Designer.Font.Text", algoritm.ToString());

            // Fetched or created even when the file lists no parameters.
            var params1 = pou.ManagementService.GetOrInsertChild("Parameters", true);
            if (resultType != null)
            {
                // The return type goes to the child whose reference name is Result. Unlike the
                // other parameters, that child is not inserted here.
                var result = params1.FindChildByRefName("Result");
                result.GetService<ValueTypeService>().ValueTypeString = resultType;
            }
            if (inputParameters != null)
            {
                foreach (var param in inputParameters)
                {
                    // An empty group leaves the array null and is skipped.
                    if (param.variables != null)
                    foreach (var variablesExchangeFileFBSourceInputParametersVariables in param.variables)
                    {
                        ImportVar(params1, variablesExchangeFileFBSourceInputParametersVariables.name,
                            variablesExchangeFileFBSourceInputParametersVariables.typeName, AccessTypes.Input);
                    }
                }
            }
            // Outputs are imported after inputs, so a name listed in both groups ends up marked
            // Output.
            if (outputParameters != null)
            {
                foreach (var param in outputParameters)
                {
                    if (param.variables != null)
                    foreach (var variablesExchangeFileFBSourceOutputParametersVariables in param.variables)
                    {
                        ImportVar(params1, variablesExchangeFileFBSourceOutputParametersVariables.name,
                            variablesExchangeFileFBSourceOutputParametersVariables.typeName, AccessTypes.Output);
                    }
                }
            }
            // In/out parameters come last, so their access type overrides an earlier Output of the
            // same name.
            if (inOutParameters != null)
            {
                foreach (var param in inOutParameters)
                {
                    if (param.variables != null)
                    foreach (var variablesExchangeFileFBSourceInOutParametersVariables in param.variables)
                    {
                        ImportVar(params1, variablesExchangeFileFBSourceInOutParametersVariables.name,
                            variablesExchangeFileFBSourceInOutParametersVariables.typeName, AccessTypes.InOut);
                    }
                }
            }
            if (privateLocalVariables != null)
            {
                // Local variables go to a Declarations folder under the POU itself, separate from
                // Parameters. The folder is created only when the file has local variable groups.
                var declarations = pou.ManagementService.GetOrInsertChild("Declarations", true);
                foreach (var privateLocalVariablese in privateLocalVariables)
                {
                    if (privateLocalVariablese.variables != null)
                    foreach (var privateLocalVariablesVariable in privateLocalVariablese.variables)
                    {
                        ImportDeclaration(declarations, privateLocalVariablesVariable.name,
                            privateLocalVariablesVariable.typeName);
                    }
                }
            }
        }

        /// <summary>
        /// Finds a ProgramVar by display name or inserts it, then overwrites its type string.
        /// Nothing else on an existing variable is touched.
        /// </summary>
        private void ImportDeclaration(ItemInstance pouDeclarations, string name, string typeName)
        {
            var declarationVar = pouDeclarations.FindChildByDisplayName(name) ??
                                 pouDeclarations.ManagementService.InsertChild(SchemeTypes.ProgramVar,
                                     name);
            var valCacheVar = declarationVar.GetService<ValueTypeService>();
            valCacheVar.ValueTypeString = typeName;
        }

        /// <summary>
        /// Finds a ProgramParam by display name or inserts it, then sets its access and type. For
        /// Input the AccessType property is not written, so a new parameter keeps the value its
        /// item type gives it and an existing one keeps the access it already had.
        /// </summary>
        private void ImportVar(ItemInstance pouParams, string name, string typeName, AccessTypes accessType)
        {
            var param = pouParams.FindChildByDisplayName(name) ??
                        pouParams.ManagementService.InsertChild(SchemeTypes.ProgramParam, name);
            if (accessType!=AccessTypes.Input)
            {
                param.SetProperty(Common.SchemeProperties.AccessType, accessType);
            }
            var valCache = param.GetService<ValueTypeService>();
            valCache.ValueTypeString = typeName;
        }
    }

    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceFBProgram
    {

        private string sTSourceField;

        private string nameField;

        /// <summary>
        /// One body of structured-text source. Import concatenates these bodies in document order.
        /// </summary>
        public string STSource
        {
            get
            {
                return this.sTSourceField;
            }
            set
            {
                this.sTSourceField = value;
            }
        }

        [XmlAttribute]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }

    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceAttribute
    {

        private string nameField;

        private string valueField;

        [XmlAttribute]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttribute]
        public string value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceInOutParameters
    {

        private VariablesExchangeFileFBSourceInOutParametersVariables[] variablesField;

        /// <summary>
        /// Repeated variables elements with no wrapper element; when there are none, the array
        /// stays null.
        /// </summary>
        [XmlElement("variables")]
        public VariablesExchangeFileFBSourceInOutParametersVariables[] variables
        {
            get
            {
                return this.variablesField;
            }
            set
            {
                this.variablesField = value;
            }
        }
    }

    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceInOutParametersVariables
    {

        private VariablesExchangeFileFBSourceInOutParametersVariablesAttribute attributeField;

        private string nameField;

        private string typeNameField;

        public VariablesExchangeFileFBSourceInOutParametersVariablesAttribute attribute
        {
            get
            {
                return this.attributeField;
            }
            set
            {
                this.attributeField = value;
            }
        }

        [XmlAttribute]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [XmlAttribute]
        public string typeName
        {
            get
            {
                return this.typeNameField;
            }
            set
            {
                this.typeNameField = value;
            }
        }
    }

    /// <summary>
    /// Attribute attached to a parameter variable; input variables use the same class.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceInOutParametersVariablesAttribute
    {

        private string nameField;

        private byte valueField;

        [XmlAttribute]
        public string name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <summary>
        /// Parsed as a byte, so a value outside 0 to 255, or one that is not a number, makes
        /// deserialization fail.
        /// </summary>
        [XmlAttribute]
        public byte value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }


    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceInputParameters
    {

        private VariablesExchangeFileFBSourceInputParametersVariables[] variablesField;

        [XmlElement("variables")]
        public VariablesExchangeFileFBSourceInputParametersVariables[] variables
        {
            get
            {
                return this.variablesField;
            }
            set
            {
                this.variablesField = value;
            }
        }
    }

    #endregion
    #endregion

    /// <summary>
    /// Вход блока: имя и тип.
    /// </summary>
    [XmlType(AnonymousType = true)]
    public class VariablesExchangeFileFBSourceInputParametersVariables
    {
        /// <summary>
        /// Uses the same attribute class as in/out variables. The name and typeName are what the
        /// function block import passes on to the Parameters folder.
        /// </summary>
        [XmlElement("attribute")]
        public VariablesExchangeFileFBSourceInOutParametersVariablesAttribute[] attribute;

        [XmlAttribute]
        public string name;

        [XmlAttribute]
        public string typeName;
    }
}
