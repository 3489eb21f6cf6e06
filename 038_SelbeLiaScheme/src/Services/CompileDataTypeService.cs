/*
 * Builds the Structured Text TYPE … END_TYPE declaration for a user data-type item (struct, array,
 * string, subrange, enum or derived) and parses edited declaration text back into the item.
 * CompileDataTypeService produces the text from the item's properties and ungrouped children, and
 * its item and child change handlers call SyncHeader and raise change notifications so bound views
 * refresh. The internalChange flag is shared by the translate, header-setter and property-change
 * paths, so writes the service makes itself are not taken for user edits. ResolvedLexeme pairs an
 * item instance with a parser form, and CompileDataTypeServiceConfig is the configuration type
 * named in ServiceDefinition.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.Core.Services.Item;
using AlvaVio.Library.Helpers;
using AlvaVio.Library.Persistence;
using SelbeLia.Scheme.Common;
using SelbeLia.Scheme.Helper;
using SelbeLia.Scheme.Services.CompileService.InitValueService;
using SelbeLia.Scheme.Services.ValueType;
using TranslatorST.Parser;
using AlvaVio.Framework.Core.Common;

namespace SelbeLia.Scheme.Services
{
    /// <summary>
    /// Pairs an item instance with a parser form; the instance is fixed at construction, while the
    /// form can be replaced later.
    /// </summary>
    public class ResolvedLexeme
    {
        public ItemInstance ItemInstance { get; }
        public ParserInternalForm ParserInternalForm { get; set; }

        public ResolvedLexeme(ItemInstance inst, ParserInternalForm form)
        {
            ItemInstance = inst;
            ParserInternalForm = form;
        }
    }

    [DisplayName(@"Сервис компиляции типа данных")]
    [Description(@"Сервис компиляции типа данных")]
    [Browsable(false)]
    [ServiceDefinition(typeof(CompileDataTypeServiceConfig))]
    public class CompileDataTypeService : BaseCachedFormService
    {
        /// <summary>
        /// True while the service writes the header itself; SetSTHeader then returns at once and
        /// ItemInstance_ItemPropertyChanged ignores the change, so a self-made write cannot
        /// re-enter as a user edit.
        /// </summary>
        private bool internalChange;

        /// <summary>
        /// The flag stays set while the declaration is regenerated into stDeclText and Invoke is
        /// called, so property changes raised meanwhile do not mark the user header dirty.
        /// </summary>
        protected override void InternalTranslateSync()
        {
            internalChange = true;

            stDeclText = GetTranslatedHeader();

            Invoke(AsyncTranslateCompleted, AsyncCompileStarted);

            internalChange = false;
        }

        private void AsyncTranslateCompleted()
        {
            CheckSyncHeader();
        }

        /// <summary>
        /// The base result is discarded: the full text of a data type is only its TYPE declaration.
        /// </summary>
        protected override string GetFullSTText()
        {
            base.GetFullSTText();

            return STHeaderText;
        }

        /// <summary>
        /// A null result from ParseTypes means parsing failed, and the item is then left unchanged.
        /// </summary>
        protected override void InternalParseSync(bool showDialog)
        {
            IDictionary<string, TranslatorST.DataTypes.DataType> dataTypes = base.ParseTypes(STFullText, showDialog, true);

            if (dataTypes != null)
            {
                SyncTypesByHeader(ItemInstance, dataTypes);
            }
        }

        protected override string GetSTHeader()
        {
            return GetTranslatedHeader();
        }

        /// <summary>
        /// The header text is stored in the HeaderST property with the flag set, so the resulting
        /// property-change event does not set isUserHeaderDirty.
        /// </summary>
        protected override void SetSTHeader(string value)
        {
            if (internalChange)
            {
                return;
            }

            internalChange = true;

            ItemInstance.SetProperty("SelbeLia.Program.HeaderST", value);
            NotifyPropertyChanged("CachedForm");
            NotifyPropertyChanged("STHeaderText");
            NotifyPropertyChanged("STFullText");
            InvalidateRequerySuggested();

            internalChange = false;
        }

        /// <summary>
        /// Each branch writes the type body on the line after "TYPE &lt;name&gt;:", then a
        /// semicolon, and the whole text ends with END_TYPE.
        /// </summary>
        protected override string GetTranslatedHeader()
        {
            var formBuilder = new StringBuilder("TYPE ");

            formBuilder.AppendLine(CompileService.CompilePOUHlp.GetTypeName(ItemInstance) + ":");

            ItemType type = ItemInstance.ItemType;

            // One service instance writes the initial values for every field and for the type
            // itself, reporting problems into Errors.
            var initValueService = new ParameterInitValueService();

            // Types not matched below produce only the TYPE header line and END_TYPE.
            if (type == SchemeTypes.Struct)
            {
                formBuilder.AppendLine("STRUCT");
                // Each ungrouped child becomes a field line "name: type", followed by its initial
                // value and a semicolon.
                foreach (ItemInstance parameterInst in ItemInstance.UngroupedChilds)
                {
                    string parameterTypeST = parameterInst.GetService<ValueTypeService>().ValueTypeStringST;

                    formBuilder.Append(parameterInst.UngroupedName.ToST() + ": " + parameterTypeST);
                    initValueService.WriteInitialValue(parameterInst, formBuilder, Errors, ignoreInOutCheck: false);
                    formBuilder.AppendLine(";");
                }

                // A structure-level initial value is written after END_STRUCT, before the closing
                // semicolon.
                formBuilder.Append("END_STRUCT");
                initValueService.WriteInitialValue(ItemInstance, formBuilder, Errors, ignoreInOutCheck: false);
                formBuilder.AppendLine(";");
            }
            else if (type == SchemeTypes.Array)
            {
                formBuilder.Append(ValueTypeService.GetArrayTypeString(ItemInstance));
                initValueService.WriteInitialValue(ItemInstance, formBuilder, Errors, ignoreInOutCheck: false);
                formBuilder.AppendLine(";");
            }
            else if (type == SchemeTypes.UserString)
            {
                // For a length of 20, the body starts with "STRING[20] ".
                int length = ItemInstance.GetPropertyValue<int>(SchemeProperties.Length);

                formBuilder.Append("STRING[" + length + "] ");
                initValueService.WriteInitialValue(ItemInstance, formBuilder, Errors, ignoreInOutCheck: false);
                formBuilder.AppendLine(";");
            }
            else if (type == SchemeTypes.Range)
            {
                string from = ItemInstance.GetPropertyValue<string>(SchemeProperties.SubrangeFrom);
                string to = ItemInstance.GetPropertyValue<string>(SchemeProperties.SubrangeTill);
                string dtype = ItemInstance.GetPropertyValue<string>(CommonProperties.SubTypeName);

                // For a subtype INT, from 0 and till 10, this appends "INT(0..10) ", and the
                // initial value follows.
                formBuilder.Append(dtype + "(" + from + ".." + to + ") ");
                initValueService.WriteInitialValue(ItemInstance, formBuilder, Errors, ignoreInOutCheck: false);
                formBuilder.AppendLine(";");
            }
            else if (type == SchemeTypes.Enum)
            {
                formBuilder.Append("(");
                // Child names are joined with commas and no spaces: children whose ST names are A
                // and B give "(A,B) ". With no children the result is "() ".
                string enumST = "";
                foreach (var child in ItemInstance.UngroupedChilds)
                {
                    if (enumST != "")
                    {
                        enumST += ",";
                    }

                    enumST += child.RefName.ToST();
                }

                formBuilder.Append(enumST + ") ");
                initValueService.WriteInitialValue(ItemInstance, formBuilder, Errors, ignoreInOutCheck: false);
                formBuilder.AppendLine(";");
            }
            else if (type == SchemeTypes.Derived)
            {
                string derivedST = ItemInstance.GetService<ValueTypeService>().ValueTypeStringST;
                // Strips the line break written after "<name>:", so a derived type reads "TYPE
                // <name>: <base>;" on one line. No initial value is written in this branch.
                formBuilder = formBuilder.Replace("\r\n", "");
                formBuilder.Append(derivedST);
                formBuilder.AppendLine(";");
            }

            formBuilder.Append("END_TYPE");

            return formBuilder.ToString();
        }

        /// <summary>
        /// Any child property change regenerates the header, whatever the state of internalChange.
        /// </summary>
        protected override void ItemInstance_ChildItemPropertyChanged(ItemInstance sender,
            NotifyItemPropertyChangedEventEventArgs e)
        {
            SyncHeader();
            NotifyPropertyChanged("CachedForm");
            NotifyPropertyChanged("STHeaderText");
            NotifyPropertyChanged("STFullText");
            InvalidateRequerySuggested();
        }

        protected override void ItemInstance_ItemPropertyChanged(ItemInstance sender,
            NotifyItemPropertyChangedEventEventArgs e)
        {
            // Changes to the extended display name never affect the declaration.
            if (e.PropertyType == CommonProperties.ExtendedDisplayName)
            {
                return;
            }

            if (!internalChange)
            {
                // When the stored header text changes from outside, it is flagged as a user edit
                // and only the header view is refreshed. The header is not regenerated, so the
                // user's text is not overwritten.
                if (e.PropertyType != null && e.PropertyType.TypeName == "SelbeLia.Program.HeaderST")
                {
                    isUserHeaderDirty = true;
                    NotifyPropertyChanged("STHeaderText");
                    InvalidateRequerySuggested();
                }
                else
                {
                    SyncHeader();
                    NotifyPropertyChanged("CachedForm");
                    NotifyPropertyChanged("STHeaderText");
                    NotifyPropertyChanged("STFullText");
                    InvalidateRequerySuggested();
                }
            }
        }

        protected override void ItemInstance_ChildItemLinkChanged(ItemInstance sender,
            NotifyItemLinkChangedEventEventArgs e)
        {
            if (!internalChange)
            {
                // Only added or removed links change the declaration; other link actions are
                // ignored.
                if (e.Action == NotifyItemLinkChangedAction.AddLink ||
                    e.Action == NotifyItemLinkChangedAction.RemoveLink)
                {
                    SyncHeader();
                    NotifyPropertyChanged("CachedForm");
                    NotifyPropertyChanged("STHeaderText");
                    NotifyPropertyChanged("STFullText");
                    InvalidateRequerySuggested();
                }
            }
        }
    }

    /// <summary>
    /// Holds no settings of its own; the attribute names the class used to persist it as XML.
    /// </summary>
    [SerializationType(SerializationType.Xml, typeof(AlvaVio.Framework.UI.Services.Visual.Document.Persistance.PersistCompileDataTypeServiceConfig))]
    public class CompileDataTypeServiceConfig : ItemServiceConfig
    {
    }
}
