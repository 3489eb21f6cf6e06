/*
 * Holds the shared state for one generation run: lookup tables keyed by UID for complex values,
 * parameters and renderable elements, a list of property descriptions, a connection factory and a
 * root node. The constructor creates all of them empty.
 */
using System;
using System.Collections.Generic;
using TranslatorST.Metadata;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using SelbeLia.View.Model.DataModel;
namespace SelbeLia.View.Generators.Html5.Bridge
{
    public class ProcessingContext : IDisposable
    {
        private IDictionary<UID, ComplexValue> complexValues;
        public IDictionary<UID, Parameter> Parameters
        {
            get { return parameters; }
        }
        public IDictionary<UID, ComplexValue> ComplexValues
        {
            get { return complexValues; }
        }
        public IDictionary<UID, IRenderable> Elements
        {
            get { return elements; }
        }
        public IList<IPropertyDescription> DataTypes
        {
            get { return dataTypes; }
        }
        public RootNode RootNode
        {
            get { return rootNode; }
        }
        /// <summary>
        /// Unlike the other members this one is settable, so the default factory created in the
        /// constructor can be replaced.
        /// </summary>
        public ConnectionFactory ConnectionFactory { get; set; }

        public ProcessingContext() {
            this.complexValues = new Dictionary<UID, ComplexValue>();            
            this.parameters = new Dictionary<UID, Parameter>();            
            this.elements = new Dictionary<UID, IRenderable>();            
            this.dataTypes = new List<IPropertyDescription>();           
            this.ConnectionFactory = new ConnectionFactory();            
            this.rootNode = new RootNode();
        }

        /// <summary>
        /// Empties the four collections but leaves RootNode and ConnectionFactory as they are.
        /// Nothing is set to null, so the object stays usable after disposal.
        /// </summary>
        public void Dispose() {
            ComplexValues.Clear();
            Parameters.Clear();
            Elements.Clear();
            DataTypes.Clear();
        }

        private IDictionary<UID, Parameter> parameters;
        private IDictionary<UID, IRenderable> elements;
        private IList<IPropertyDescription> dataTypes;
        private RootNode rootNode;
    }
}
