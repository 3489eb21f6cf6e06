/*
 * Serializes a list of named additional files to XML as a Files root with one File element per
 * entry carrying Name and Hash attributes. The dictionary constructor turns each key into a Name
 * and each value into a file path, and the path stays out of the XML.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using AlvaVio.Library.IO;

namespace Controllers.Configuration.AdditionFiles
{
    [XmlRoot("Files")]
    public class AdditionFilesList
    {
        [XmlElement ("File")]
        public List<AdditionFile> Files;

        public AdditionFilesList()
        {
        }

        public AdditionFilesList(Dictionary<string, string> additionalFiles)
        {
            Files = additionalFiles.Select(pair => new AdditionFile(pair.Key, pair.Value)).ToList();
        }
    }


    public class AdditionFile
    {
        [XmlAttribute ("Name")]
        public string Name;
        [XmlAttribute ("Hash")]
        public string Hash;

        [XmlIgnore]
        public string Path;
        public AdditionFile()
        {
        }

        public AdditionFile(string name, string file)
        {
            Name = name;
            Path = file;
            // The hash is taken once, here; later changes to the file show up only when a new
            // object is built.
            Hash = FileHlp.GetHashCode(file);
        }
    }
}
