using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelvaLia.Interpreters.Core;
using BelvaLia.Interpreters.Core.Elements;
using BelvaLia.Interpreters.Core.Elements.Actions;
using BelvaLia.Interpreters.Core.Elements.Base;
using BelvaLia.Interpreters.Core.Elements.Connection;
using BelvaLia.Interpreters.Core.Elements.Events;
using BelvaLia.Interpreters.Serializers.Json;
using BelvaLia.Interpreters.Serializers.Json.Base;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json.Linq;

namespace BelvaLia.Interpreters.Serializers.Json.Tests
{
    /// <summary>
    /// Rules of the JSON serializers that the generated modules rest on.
    /// </summary>
    [TestClass]
    public class SerializerTests
    {
        private static string Write(System.Action<StreamWriter> serialize)
        {
            var stream = new MemoryStream();
            using (var writer = new StreamWriter(stream))
            {
                serialize(writer);
            }
            return System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        private static JObject Settings(string typeFile)
        {
            // A type module is "define([...], function (ControlType) { var settings = {...}; ...".
            int start = typeFile.IndexOf('{', typeFile.IndexOf("settings"));
            int end = typeFile.LastIndexOf(";\r\nvar type");
            return JObject.Parse(typeFile.Substring(start, end - start));
        }

        [TestMethod]
        public void ServerVariables_GoToTheClientOrServerListByAccessMode()
        {
            var root = new RootNode();
            var window = new WindowElement { Id = "10", Resources = root.Resources };
            window.ServerVariables.Add(new ServerVariableElement { ItemId = 1, Path = "read", Mode = ServerVariableAccessMode.Read });
            window.ServerVariables.Add(new ServerVariableElement { ItemId = 2, Path = "write", Mode = ServerVariableAccessMode.Write });
            window.ServerVariables.Add(new ServerVariableElement { ItemId = 3, Path = "both", Mode = ServerVariableAccessMode.Both });

            var settings = Settings(Write(w => ElementSerializerFactory.GetByType(typeof(WindowElement)).Serialize(window, w)));

            var variables = settings["serverVariables"];
            CollectionAssert.AreEqual(new[] { "read", "both" }, variables["client"].Select(x => (string)x["path"]).ToArray());
            CollectionAssert.AreEqual(new[] { "write", "both" }, variables["server"].Select(x => (string)x["path"]).ToArray());
        }

        [TestMethod]
        public void OpenUrlAction_SendsItsParameterValues()
        {
            var window = new WindowElement { Id = "10", Resources = new RootNode().Resources };
            var open = new OpenUrlAction { Id = "a1", Address = new ComplexValue { STType = "STRING", Value = "http://host/report" }, OpenNew = new ComplexValue { STType = "BOOL", Value = true } };
            open.Parameters.Add(new ComplexParameter { Name = "Shift", Role = "Shift", Type = ParameterType.Input, ComplexValue = new ComplexValue { STType = "INT", Value = 2 } });
            var click = new ClickEvent { Id = "e1", Parent = window };
            click.Actions.Add(open);
            window.Events.Add(click);

            var settings = Settings(Write(w => ElementSerializerFactory.GetByType(typeof(WindowElement)).Serialize(window, w)));

            Assert.AreEqual(2, (int)settings["actions"][0]["parameters"]["Shift"]["value"]);
        }

        [TestMethod]
        public void ProjectConnections_AreKeyedByIdWithTheirEndpointKinds()
        {
            var factory = new ConnectionFactory();
            var window = new WindowElement { Id = "10" };
            var label = new LabelElement { Id = "12" };
            window.Children.Add(label);
            var variable = new ServerVariableElement { Id = "500", ItemId = 500, Path = "Plant.Level", DataSourceId = "MPLCDataSource" };
            factory.CreateSchemeConnection();
            var connection = factory.CreateSchemeConnection();
            connection.Source = new ConnectionEndpoint { DataSource = variable, PropertyPath = "Plant.Level", Type = ConnectionType.Server, Context = window };
            connection.Target = new ConnectionEndpoint { DataSource = label, PropertyPath = "Text", Type = ConnectionType.Client, Context = window };

            var json = Write(w => JsonProjectConnectionsSerializer.Serialize(new List<IConnection> { connection }, w));
            var connections = JObject.Parse(json);

            var serialized = connections["1"];
            Assert.AreEqual("Plant.Level", (string)serialized["source"]["property"]);
            Assert.AreEqual("MPLCDataSource", (string)serialized["source"]["protocol"]);
            Assert.AreEqual("Text", (string)serialized["target"]["property"]);
            Assert.AreEqual("12", (string)serialized["target"]["datasource"]);
        }
    }
}
