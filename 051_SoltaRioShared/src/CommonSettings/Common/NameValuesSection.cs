using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Xml;

namespace SoltaRio.Shared.CommonSettings.Common
{
    /// <summary>
    /// When the class is used to get configuration from app.config, it needs to have a public parameterless constructor.
    /// </summary>
    public class NameValuesSection : IConfigurationSectionHandler
    {
        //configuration of the form
        // <add key="suffix" value="ldjfj" />
        // <add key="suffix" value="kasdskj" />


        public object Create(object parent,
                             object configContext,
                             XmlNode section)
        {
            NameValuesCollection dict  = new NameValuesCollection();
            foreach (XmlNode node in section.ChildNodes)
            {
                // Comments and whitespace nodes are also child nodes; they are skipped here.
                if (node.NodeType != XmlNodeType.Element)
                    continue;
                switch (node.Name)
                {
                    case "add":
                    {
                        List<string> values;
                        // A missing key or value attribute throws a NullReferenceException.
                        string key = node.Attributes["key"].Value;
                        string value = node.Attributes["value"].Value;
                        // Repeated keys are kept as extra values rather than overwriting, e.g. two
                        // "suffix" lines give two values.
                        if (dict.TryGetValue(key,out values))
                        {
                            values.Add(value);
                        }
                        else
                        {
                            values = new List<string>(new []{ value });
                            dict.Add(key, values);
                        }

                        break;
                    }
                    default:
                        throw new ArgumentException("is not a valid node ",node.Name);
                }
            }
         

            return dict;
        }

    }

}
