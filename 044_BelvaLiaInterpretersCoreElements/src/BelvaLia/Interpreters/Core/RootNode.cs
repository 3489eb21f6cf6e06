/*
 * Gathers the project-wide data an interpreter works from into one object: windows, base and
 * merged types, data and enum types, conversion types, resources, tasks, function block metadata,
 * server variables, permissions, groups, connections, protocol settings and global parameters. It
 * also holds a set of ComplexValue display settings. The constructor creates every collection
 * except Operators, so callers can add to them at once; Operators stays null until someone assigns
 * it. An Element whose Parent is this root gets the root's Id as the prefix of its own ClientId.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using SelbeLia.View.Model.DataModel;

using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions.Convertations;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Core.Elements.Protocol;
using BelvaLia.Interpreters.Core.Elements.Rights;
using BelvaLia.Interpreters.Core.Elements.Tasks;
using Permission = SelbeLia.View.Model.DataModel.Permission;
using Operator = BelvaLia.Interpreters.Core.Elements.Rights.Operator;

namespace BelvaLia.Interpreters.Core
{
    public class RootNode : IRenderable, IResourceHolder, IServerVariablesContainer, IConnectionHolder
    {
        public RootNode()
        {
            this.Windows = new List<IElement>();
            this.BaseTypes = new List<IElement>();
            this.MergedTypes = new List<IElement>();
            this.ConvertationTypes = new List<CustomConvertation>();
            this.Resources = new Dictionary<string, Tuple<string, Size>>();
            this.DataTypes = new List<IPropertyDescription>();
            this.Tasks = new List<ControllerTask>();
            this.StandartFBMetadata = new List<FunctionBlockMetadata>();
            // ServerVariables and Connections are RenderableCollections that take this root as
            // their owner. ProjectServerVariables and ProjectConnections are plain lists with no
            // owner.
            this.ServerVariables = new RenderableCollection<ServerVariableElement>(this);
            this.ProjectServerVariables = new List<ServerVariableElement>();
            this.Permissions = new List<Permission>();
            this.Groups = new List<Group>();
            this.Connections = new RenderableCollection<IConnection>(this);
            this.ProtocolsSettings = new List<ProtocolSettings>();
            this.GlobalParameters = new List<ComplexParameter>();
            this.ProjectConnections = new List<IConnection>();
            // Enum data types are kept by string key. DataTypes is a list, so the same description
            // is not found there by name.
            this.EnumsDataTypes = new Dictionary<string, IPropertyDescription>();
        }

        public ComplexValue UpdateInterval { get; set; }

        public ComplexValue FlashInterval { get; set; }

        /// <summary>
        /// Windows, BaseTypes and ConvertationTypes have private setters, so the instances made in
        /// the constructor are the ones callers fill. MergedTypes and the other lists can be
        /// replaced from outside.
        /// </summary>
        public IList<IElement> Windows { get; private set; }

        public IList<IElement> BaseTypes { get; private set; }

        public IList<IElement> MergedTypes { get; set; }

        public IList<IPropertyDescription> DataTypes { get; set; }

        public IDictionary<string, IPropertyDescription> EnumsDataTypes { get; set; }

        public IList<CustomConvertation> ConvertationTypes { get; private set; }

        public IDictionary<string, Tuple<string, Size>> Resources { get; set; }

        public string Id { get; set; }

        /// <summary>
        /// There is no setter; it always mirrors Id. For example, root Id "r" and a child element
        /// Id "b" give the child ClientId "r_b".
        /// </summary>
        public string ClientId
        {
            get { return Id; }
        }

        public IRenderable Parent { get; set; }

        /// <summary>
        /// RequestServerPrefix and BrowserLog are public fields, not properties, so code that
        /// reflects over or binds to properties will not see them.
        /// </summary>
        public ComplexValue RequestServerPrefix;

        public ComplexValue FullScreenMode { get; set; }

        public ComplexValue Language { get; set; }

        public ComplexValue StartScreen { get; set; }

        public ComplexValue DisableScale { get; set; }

        public ComplexValue PageAdaptation { get; set; }

        public ComplexValue BrowserLog;

        public IList<ControllerTask> Tasks { get; set; }

        public IList<FunctionBlockMetadata> StandartFBMetadata { get; set; }

        public List<Permission> Permissions { get; set; }

        public IList<Operator> Operators { get; set; }

        public IList<Group> Groups { get; set; }

        public RenderableCollection<ServerVariableElement> ServerVariables { get; set; }

        public List<ServerVariableElement> ProjectServerVariables { get; set; }

        public RenderableCollection<IConnection> Connections { get; set; }

        public IList<ProtocolSettings> ProtocolsSettings { get; set; }

        public IList<ComplexParameter> GlobalParameters { get; set; }

        public IList<IConnection> ProjectConnections { get; set; }
    }
}
