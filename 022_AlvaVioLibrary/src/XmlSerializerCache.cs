using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Xml;
using System.Xml.Serialization;
using System.Collections;
using System.Reflection;
using System.Text;

namespace AlvaVio.Library
{
    /// <summary>
    /// Cache of XmlSerializer objects, for performance reasons.
    /// </summary>
    public class XmlSerializerCache
    {
        /// <summary>
        /// Keyed by Type; filled lazily by GetSerializer(Type) and never cleared, so each type
        /// costs one serializer for the life of the process. Hashtable allows one writer with many
        /// readers, so concurrent first calls for the same type may each build a serializer and the
        /// last store wins.
        /// </summary>
        private static Hashtable _serializers = new Hashtable();

        // gets the serializer of a type with a root element name
        // this is to prevent overloaded arguments from creating a memory leak
        // the memory leak is a known bug in the framwork.  Below is the best workaround solution
        // I have found that still enables caching
        private static Hashtable _serializersWithRootNames = new Hashtable();

        private XmlSerializerCache() { }

        /// <summary>
        /// Gets the XmlSerializer object for the desired type.  It will create
        /// the serializer and keep it in cache for future usage if there is not one
        /// already.
        /// </summary>
        /// <param name="type">The type to get the serializer for</param>
        /// <returns>An XmlSerializer that can be used to serialize/deserialize the
        /// desired type</returns>
        public static XmlSerializer GetSerializer(Type type)
        {
            if (_serializers[type] == null)
            {
                // XmlSerializer(Type) is reused by the framework per type, so caching it here
                // mainly avoids repeated construction cost; a missing entry reads as null, which
                // is what triggers creation.
                _serializers[type] = new XmlSerializer(type);
            }
            return (XmlSerializer)_serializers[type];
        }

        /// <summary>
        /// Gets the <see cref="XmlSerializer"/> object for the type and root
        /// type specified
        /// </summary>
        /// <param name="type">The type of the object in the XML file</param>
        /// <param name="rootName">The name of the XML element that is the parent
        /// of the type represented in the XML file</param>
        /// <returns>A serializer that can be used to serialize/deserialize the
        /// type to/from an XML file</returns>
        public static XmlSerializer GetSerializer(Type type, string rootName)
        {
            // Two-level lookup: type first, then root name, so the same type with "Config" and
            // "Settings" roots gets two distinct cached serializers instead of a new one on every
            // call.
            if (_serializersWithRootNames[type] == null)
            {
                _serializersWithRootNames[type] = new Hashtable();
            }
            Hashtable typeLookup = (Hashtable)_serializersWithRootNames[type];

            // now lookup the appropriate serializer
            if (typeLookup[rootName] == null)
            {
                // This constructor overload is not reused by the framework, so every uncached call
                // would build and load a fresh assembly that is never unloaded; the cache entry is
                // what keeps that to one per type and root name pair. A null rootName cannot be
                // used as a Hashtable key and throws.
                typeLookup[rootName] = new XmlSerializer(type, new XmlRootAttribute(rootName));
            }
            return (XmlSerializer)typeLookup[rootName];
        }

        /// <summary>
        /// Loads an object of the specified type from the filename specified.  The
        /// XmlSerializer used to load the file is automatically cached via the
        /// <see cref="GetSerializer(Type)"/> method.
        /// </summary>
        /// <param name="objectType">The type of object to load from the XML</param>
        /// <param name="filename">The filename to load the object from</param>
        /// <returns>The object loaded from the XML file</returns>
        public static object Load(Type objectType, string filename)
        {
            // FileShare.ReadWrite lets the file be read while another process or writer still
            // holds it open for writing.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read,
                FileShare.ReadWrite /*#36177*/))
            {
                XmlTextReader xmlReader = null;
                try
                {
                    xmlReader = new XmlTextReader(fs);
                    // Setting XmlResolver to null stops the reader from fetching external DTDs or
                    // entities referenced by the document, so loading never reaches outside the
                    // given file.
                    xmlReader.XmlResolver = null;
                    XmlSerializer serializer = XmlSerializerCache.GetSerializer(objectType);
                    return serializer.Deserialize(xmlReader);

                }
                finally
                {
                    // Closing the XmlTextReader also closes the underlying stream; the using block
                    // then disposes an already closed stream, which is harmless.
                    if (xmlReader != null)
                        xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Loads an XML file embedded into a type from the assembly manifest
        /// resource file.
        /// </summary>
        /// <param name="type">The type which the XML file was embedded into</param>
        /// <param name="fileName">The file name of the XML file</param>
        /// <returns>An object represting the XML read from the file</returns>
        public static object LoadFromResource(Type type, string fileName)
        {
            // The resource is looked up in the assembly that defines the type, and its name is
            // scoped by the type's namespace, so the file must be embedded next to that type.
            Assembly assembly = Assembly.GetAssembly(type);
            // GetManifestResourceStream returns null when no resource matches, and the
            // XmlTextReader constructor then throws instead of this method returning null.
            using (Stream manifestStream = assembly.GetManifestResourceStream(type, fileName))
            {
                XmlTextReader xmlReader = null;
                try
                {
                    xmlReader = new XmlTextReader(manifestStream);
                    xmlReader.XmlResolver = null;

                    // The serializer is for the same type used to locate the resource, so the
                    // embedded XML must describe an instance of that type.
                    XmlSerializer serializer = XmlSerializerCache.GetSerializer(type);
                    return serializer.Deserialize(xmlReader);

                }
                finally
                {
                    if (xmlReader != null)
                        xmlReader.Close();
                }
            }
        }

        /// <summary>
        /// Loads an embedded resource contained within the assembly as a string.
        /// </summary>
        /// <param name="type">The type which the embedded resource is based off of</param>
        /// <param name="fileName">The filename of the embedded resource</param>
        /// <returns>The embedded resource as a string</returns>
        public static string LoadStringFromResource(Type type, string fileName)
        {
            Assembly assembly = Assembly.GetAssembly(type);
            // A missing resource yields a null stream, which makes the StreamReader constructor
            // throw. The text is decoded with the StreamReader default of UTF-8 unless a byte
            // order mark says otherwise.
            using (StreamReader sr = new StreamReader(
                assembly.GetManifestResourceStream(type, fileName)))
            {
                return sr.ReadToEnd();
            }
        }

        /// <summary>
        /// Strongly typed version of the <see cref="Load(Type, string)"/> method
        /// </summary>
        /// <typeparam name="T">The type to load</typeparam>
        /// <param name="fileName">The name of the file to load from</param>
        /// <returns>The object represented by the file</returns>
        public static T Load<T>(string fileName)
        {
            return (T)Load(typeof(T), fileName);
        }

        /// <summary>
        /// Strongly typed version of <see cref="LoadFromResource(Type, string)"/> method.
        /// </summary>
        /// <typeparam name="T">The type to load</typeparam>
        /// <param name="fileName">The name of the file to load from</param>
        /// <returns>The object represented by the file</returns>
        public static T LoadFromResource<T>(string fileName)
        {
            return (T)LoadFromResource(typeof(T), fileName);
        }

        /// <summary>
        /// Loads an object from a string containing the XML
        /// </summary>
        /// <param name="objectType">The type of object to load from the XML file</param>
        /// <param name="contents">The contents of the XML file</param>
        /// <returns>The object read from the XML</returns>
        public static object LoadFromString(Type objectType, string contents)
        {
            // Unlike the file and resource loaders, this path passes no XmlResolver setting and
            // leaves reader settings to the serializer defaults.
            StringReader xmlStream = new StringReader(contents);
            XmlSerializer serializer = GetSerializer(objectType);

            return serializer.Deserialize(xmlStream);
        }

        /// <summary>
        /// Loads an XML contents string into the object type specified using the
        /// root element provided.
        /// </summary>
        /// <param name="objectType">The type of object the string contents
        /// represents</param>
        /// <param name="contents">The XML to parse into the object</param>
        /// <param name="rootName">The name of the root element in the XML
        /// contents</param>
        /// <returns>The loaded and parsed object from the XML</returns>
        public static object LoadFromString(Type objectType, string contents, string rootName)
        {
            StringReader xmlStream = new StringReader(contents);
            XmlSerializer serializer = GetSerializer(objectType, rootName);

            return serializer.Deserialize(xmlStream);
        }

        /// <summary>
        /// Loads the specified type from a string, utilizing the specified root
        /// name
        /// </summary>
        /// <typeparam name="T">The type to load it into</typeparam>
        /// <param name="contents">The contents of the XML file</param>
        /// <param name="rootName">The root name of the XML file</param>
        /// <returns>The laoded obect from the contents</returns>
        public static T LoadFromString<T>(string contents, string rootName)
        {
            return (T)LoadFromString(typeof(T), contents, rootName);
        }

        /// <summary>
        /// Loads the object from the specified type from the text contents in the
        /// string
        /// </summary>
        /// <typeparam name="T">The type of object to return</typeparam>
        /// <param name="contents">The text contents of the XML serialized object</param>
        /// <returns>The loaded object</returns>
        public static T LoadFromString<T>(string contents)
        {
            return (T)LoadFromString(typeof(T), contents);
        }

        /// <summary>
        /// Loads an object from the specified type from a text reader
        /// </summary>
        /// <param name="objectType">The object type to load</param>
        /// <param name="reader">The text reader to load if from</param>
        /// <returns>The object loaded from the reader, ready for casting</returns>
        public static object Load(Type objectType, TextReader reader)
        {
            XmlSerializer serializer = GetSerializer(objectType);
            // The caller keeps ownership of the reader; it is neither closed nor disposed here,
            // and its position is left after the consumed XML.
            return serializer.Deserialize(reader);
        }

        /// <summary>
        /// Loads an object from the specified type from a stream
        /// </summary>
        /// <param name="type">The type of the object to load from the stream</param>
        /// <param name="stream">The stream to load the XML from</param>
        /// <returns>The loaded object</returns>
        public static object Load(Type type, Stream stream)
        {
            XmlSerializer serializer = GetSerializer(type);
            // The stream is left open and owned by the caller.
            return serializer.Deserialize(stream);
        }

        /// <summary>
        /// Saves an object to a String in its XML representation as in an object
        /// saved to a file via the <see cref="Save(object, Stream)"/> method.
        /// </summary>
        /// <param name="obj">The object to serialize to a string</param>
        /// <returns>The XML contents of the string</returns>
        public static string SaveToString(object obj)
        {
            StringWriter writer = new StringWriter();
            // The runtime type is used, not the declared one, so a derived instance serializes
            // with its own root element and members. A null obj throws here.
            XmlSerializer serializer = GetSerializer(obj.GetType());

            serializer.Serialize(writer, obj);
            // StringWriter reports UTF-16, so the XML declaration in the result states encoding
            // utf-16 whatever encoding the string is later stored in.
            return writer.ToString();
        }

        /// <summary>
        /// Saves an object to a string in its XML representation using an
        /// overloaded root name.
        /// </summary>
        /// <param name="obj">The object to serialize to a string</param>
        /// <param name="rootName">The element name of the object in the XML
        /// document form</param>
        /// <returns>The XML representation in string form</returns>
        public static string SaveToString(object obj, string rootName)
        {
            StringWriter writer = new StringWriter();
            XmlSerializer serializer = GetSerializer(obj.GetType(), rootName);

            serializer.Serialize(writer, obj);
            return writer.ToString();
        }

        /// <summary>
        /// Saves an object quick and dirty.
        /// </summary>
        /// <param name="obj">The object to serialize</param>
        /// <param name="fileName">The name of the file to write to</param>
        public static void QuickSave(object obj, string fileName)
        {
            // FileMode.Create truncates an existing file before serialization starts, so a failure
            // partway leaves a partial or empty file; Save(object, string) avoids that by
            // buffering first.
            using (FileStream fs = new FileStream(fileName, FileMode.Create))
            {
                Save(obj, fs);
            }
        }

        /// <summary>
        /// Saves an object to a file, utilizing the custom serializer
        /// </summary>
        /// <param name="obj">The object to save</param>
        /// <param name="fileName">The name of the file to save to</param>
        public static void Save(object obj, string fileName)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // first buffer it to memory to make sure no invalid streams are written
                XmlSerializer serializer = GetSerializer(obj.GetType());
                // Serializing fully into memory first means an exception leaves any existing file
                // untouched, because the file is only opened after this succeeds.
                serializer.Serialize(ms, obj);
                // FileMode.Create truncates the file only once the complete XML is ready in
                // memory.
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    ms.WriteTo(fs);
                }
            }
        }

        /// <summary>
        /// Saves an object to a file, specifying the encoding to save it as
        /// </summary>
        /// <param name="obj">The object to save</param>
        /// <param name="fileName">The name of the file to save to</param>
        /// <param name="encoding">The encoding to save the file as</param>
        public static void Save(object obj, string fileName, Encoding encoding)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // first buffer it to memory to make sure no invalid streams are written
                XmlSerializer serializer = GetSerializer(obj.GetType());
                // The XmlTextWriter is neither flushed nor closed before WriteTo, so any output it
                // still holds in its buffer may not yet be in ms when the bytes are copied.
                serializer.Serialize(new XmlTextWriter(ms, encoding), obj);
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    ms.WriteTo(fs);
                }
            }
        }

        /// <summary>
        /// Saves an object to the stream provided
        /// </summary>
        /// <param name="obj">The object to serialize to the desired stream</param>
        /// <param name="stream">The stream to serialize the object to</param>
        public static void Save(object obj, Stream stream)
        {
            XmlSerializer serializer = GetSerializer(obj.GetType());
            // The caller owns the stream; it is written at its current position and not closed.
            serializer.Serialize(stream, obj);
        }

        /// <summary>
        /// Saves an object to a new memory stream, positioned at its start for reading.
        /// </summary>
        public static MemoryStream SaveToStream(object obj)
        {
            var stream = new MemoryStream();
            Save(obj, stream);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Saves an object to a file that is isolated to this user and 
        /// this application / assembly. Overwrites file if it exists.
        /// </summary>
        /// <param name="fileName">New or existing file name</param>
        /// <param name="obj">Object to save</param>
        public static void SaveToIsolatedStorage(object obj, string fileName)
        {
            // User plus Assembly scope gives each user a separate store per assembly identity, so
            // a different assembly or user cannot see these files.
            IsolatedStorageFile iso = IsolatedStorageFile.GetStore(
                IsolatedStorageScope.User | IsolatedStorageScope.Assembly,
                null, null);

            using (IsolatedStorageFileStream iStream = new IsolatedStorageFileStream(
                fileName, FileMode.Create, iso))
            {
                // Builds a new serializer on every call instead of using GetSerializer, so nothing
                // is cached on this path.
                XmlSerializer xSer = new XmlSerializer(obj.GetType());
                // The file is created and truncated before serialization, so a failure here leaves
                // a partial file behind.
                xSer.Serialize(iStream, obj);
            }
        }

        /// <summary>
        /// Loads objects that are stored in isolated storage.
        /// </summary>
        /// <param name="objType">The object type</param>
        /// <param name="stream">The stream which has been opened using GetIsolatedStorageFileStream</param>
        /// <returns>The object read from storage</returns>
        public static object LoadFromIsolatedStorage(Type objType, IsolatedStorageFileStream stream)
        {
            // Also uncached, same as the save side. The stream is not closed; the caller must
            // dispose the stream returned by GetIsolatedStorageFileStream.
            XmlSerializer xSer = new XmlSerializer(objType);
            return xSer.Deserialize(stream);
        }

        /// <summary>
        /// Gets a <see cref="IsolatedStorageFileStream"/> object of the file with the
        /// specified name, which you can use to pass to <see cref="LoadFromIsolatedStorage"/>
        /// </summary>
        /// <param name="fileName">The name of the file to open</param>
        /// <returns>An isolated storage file stream if the object exists, otherwise returns null</returns>
        public static IsolatedStorageFileStream GetIsolatedStorageFileStream(string fileName)
        {
            IsolatedStorageFile iso = IsolatedStorageFile.GetStore(
                IsolatedStorageScope.User | IsolatedStorageScope.Assembly, null, null);
            // GetFileNames treats its argument as a search pattern, so a name containing wildcards
            // can match other files; an empty result means the method returns null rather than
            // throwing.
            if (iso.GetFileNames(fileName).Length > 0)
                return new IsolatedStorageFileStream(fileName, FileMode.Open, iso);
            return null;
        }

    }
}
