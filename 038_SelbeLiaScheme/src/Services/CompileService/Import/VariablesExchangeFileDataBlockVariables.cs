/*
 * XML shape of one data-block variable, plus Import, which writes the variable into a variables
 * item. Import finds or creates a LocalVar child by name and sets its type string. It then takes
 * the initial value either from variableInit or, for arrays, from the per-element descriptions.
 * Each element description keeps its comments, values and nested descriptions in a single choice
 * array, and Values and InnerValues filter that array by the recorded element names.
 */
namespace SelbeLia.Scheme.Services.CompileService.Import
{
    using System;
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;
    using AlvaVio.Library.Linq;
    using AlvaVio.Framework.Core.DataModel.Instances;
    using SelbeLia.Scheme.Services.ValueType;
    using SelbeLia.Scheme.Common;

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class VariablesExchangeFileDataBlockVariables
    {
        private string commentField;

        private VariablesExchangeFileDataBlockVariablesAttribute[] attributeField;

        private VariablesExchangeFileDataBlockVariablesInstanceElementDesc[] instanceElementDescField;

        private VariablesExchangeFileDataBlockVariablesVariableInit variableInitField;

        private string nameField;

        private string typeNameField;

        private string topologicalAddressField;

        /// <remarks/>
        public string comment
        {
            get
            {
                return this.commentField;
            }
            set
            {
                this.commentField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("attribute")]
        public VariablesExchangeFileDataBlockVariablesAttribute[] attribute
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

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("instanceElementDesc")]
        public VariablesExchangeFileDataBlockVariablesInstanceElementDesc[] instanceElementDesc
        {
            get
            {
                return this.instanceElementDescField;
            }
            set
            {
                this.instanceElementDescField = value;
            }
        }

        /// <remarks/>
        public VariablesExchangeFileDataBlockVariablesVariableInit variableInit
        {
            get
            {
                return this.variableInitField;
            }
            set
            {
                this.variableInitField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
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

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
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

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string topologicalAddress
        {
            get
            {
                return this.topologicalAddressField;
            }
            set
            {
                this.topologicalAddressField = value;
            }
        }

        public void Import(ItemInstance varsItem)
        {
            // A child that already has this display name is reused, so importing the same variable
            // again updates it instead of adding a second child.
            var lvar = varsItem.FindChildByDisplayName(this.name) ?? varsItem.ManagementService.InsertChild(SchemeTypes.LocalVar, this.name);
            var lvarVts = lvar.GetService<ValueTypeService>();
            // The type string is set first, and the array check and value assignments below read
            // the service after it has been set.
            lvarVts.ValueTypeString = this.typeName;
            //добавили инит значения
            if (variableInit != null)
            {
                // variableInit takes precedence. When it is present, the element descriptions are
                // not read.
                lvarVts.Value = variableInit.value;
            }
            else if (instanceElementDesc != null)
            {
                // Element descriptions are used only for arrays. For any other type, only the type
                // string is imported.
                if (lvarVts.IsArray)
                {
                    var vts = lvarVts.Array;
                    var elementDef = vts.GetArrayElementDef();
                    foreach (var element in instanceElementDesc)
                    {
                        // Elements that carry nested descriptions are skipped, so only flat
                        // elements set values.
                        if (element.InnerValues == null)
                        {
                            // The name is stripped of one character at each end and shifted by the
                            // start index of the first dimension. For example, "[3]" with
                            // StartIndex 1 gives idx 2. A name shorter than two characters, or one
                            // whose inner text is not an integer, makes Substring or int.Parse
                            // throw and ends the import.
                            var idx = int.Parse(element.name.Substring(1, element.name.Length - 2)) - vts.ArrayDimensions[0].StartIndex;
                            if (element.Values != null)
                            {
                                // Only the first value of the element is used, and any further
                                // values are ignored.
                                vts.ArrayValuesIdx[idx].InitialValue = element.Values[0];
                            }
                        }
                    }
                    // Called once, after every flat element has been applied.
                    vts.ArrayDefaultsToInitialValues();
                }
            }
        }

    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class VariablesExchangeFileDataBlockVariablesVariableInit
    {

        /// <summary>
        /// The value is an unsigned 16-bit attribute, so XmlSerializer rejects negatives, fractions
        /// and numbers above 65535 when reading it.
        /// </summary>
        private ushort valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public ushort value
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
    /// Атрибут переменной: имя и значение.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class VariablesExchangeFileDataBlockVariablesAttribute
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value;
    }

    /// <summary>
    /// Описание элемента экземпляра (элемента массива или поля): комментарий, значения и вложенные
    /// описания в порядке файла.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class VariablesExchangeFileDataBlockVariablesInstanceElementDesc
    {
        /// <summary>
        /// Three element names map into Items. Because comment and value are both strings, only the
        /// parallel ItemsElementName array tells them apart.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("comment", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("instanceElementDesc", typeof(VariablesExchangeFileDataBlockVariablesInstanceElementDesc))]
        [System.Xml.Serialization.XmlElementAttribute("value", typeof(string))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("ItemsElementName")]
        public object[] Items;

        /// <summary>
        /// XmlSerializer fills this array through the choice identifier. It is not read or written
        /// as an element of its own.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ItemsElementName")]
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ItemsChoiceType[] ItemsElementName;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string name;

        /// <summary>
        /// Значения элемента; null, когда их нет.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public string[] Values
        {
            get { return ItemsOf<string>(ItemsChoiceType.value); }
        }

        /// <summary>
        /// Вложенные описания; null, когда их нет.
        /// </summary>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public VariablesExchangeFileDataBlockVariablesInstanceElementDesc[] InnerValues
        {
            get { return ItemsOf<VariablesExchangeFileDataBlockVariablesInstanceElementDesc>(ItemsChoiceType.instanceElementDesc); }
        }

        private T[] ItemsOf<T>(ItemsChoiceType choice)
        {
            // If either array is missing, there is nothing to match.
            if (Items == null || ItemsElementName == null)
                return null;
            var result = new System.Collections.Generic.List<T>();
            // Walks only the overlap of the two arrays. Example: Items ["note","5","7"] with names
            // [comment, value, value] gives Values ["5","7"] and InnerValues null.
            for (int i = 0; i < Items.Length && i < ItemsElementName.Length; i++)
                if (ItemsElementName[i] == choice)
                    result.Add((T)Items[i]);
            return result.Count == 0 ? null : result.ToArray();
        }
    }
}
