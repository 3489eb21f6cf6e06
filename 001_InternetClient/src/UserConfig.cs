/*
 * Per-user client settings that travel in a cookie. SaveToCookie serializes the object with
 * BinaryFormatter, compresses it and protects the bytes with MachineKey (encrypted and signed),
 * and TryLoadFromCookie reverses those steps in order. Loading restricts types through a binder
 * and turns a missing cookie, a null decode or any exception into default settings, so it does not
 * throw.
 */
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using System;
using System.Web;
using System.Web.Security;
using BusinessLogic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace InternetClient
{
    [Serializable]
    public class UserConfig
    {
        public bool Synchronization;
        private TimeSpan _synchronizationPeriod;
        private DocumentTypes _types;
        public bool ShowTree = true;

        public bool UseDefaultLogin;
        public string DefaultUserName;
        public string DefaultUserPassword;

        public BusinessLogic.KeyAndObjectItemID LastOpenDocumentInfo;

        public UserConfig()
        {
            Synchronization = false;
            // The default period is 4 seconds, for which SynchronizationPeriodForTimer gives 4000.
            _synchronizationPeriod = new TimeSpan(0, 0, 0, 4);
            _types = new DocumentTypes();
        }

        /// <summary>
        /// Seconds as text: the setter parses with the current culture, so "2.5" under a
        /// dot-decimal culture gives 25,000,000 ticks; text that fails to parse is ignored and the
        /// previous period is kept.
        /// </summary>
        public string SynchronizationPeriod
        {
            get
            {
                return _synchronizationPeriod.TotalSeconds.ToString();
            }
            set
            {
                try
                {
                    double seconds = double.Parse(value);
                    long ticks = (long)(seconds * TimeSpan.TicksPerSecond);
                    _synchronizationPeriod = new TimeSpan(ticks);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// The period in whole milliseconds, with any fraction cut off by the cast.
        /// </summary>
        public int SynchronizationPeriodForTimer
        {
            get
            {
                return (int)_synchronizationPeriod.TotalMilliseconds;
            }
        }

        public DocumentTypes DocumentTypes
        {
            get
            {
                return _types;
            }
            set { _types = value; }
        }

		#region Save and load to cookie

		public HttpCookie SaveToCookie()
		{
			MemoryStream mem1 = new MemoryStream();
			BinaryFormatter formatter = new BinaryFormatter();
			// Serialize leaves mem1 positioned at its end, so it is rewound before its full length
			// is compressed.
			formatter.Serialize(mem1, this);

			MemoryStream mem2 = new MemoryStream();
			mem1.Seek(0, SeekOrigin.Begin);
			Archiver.Compress(mem1, mem2, (int)mem1.Length, false);

			string protectedValue = MachineKey.Encode(mem2.ToArray(), MachineKeyProtection.All);
			HttpCookie cookie = new HttpCookie(MyConsts.UserConfigCookieKey, protectedValue);
            // Expires fifty years from now so the browser keeps it across sessions.
            cookie.Expires = DateTime.Now.AddYears(50);
			return cookie;
		}

		public static UserConfig TryLoadFromCookie(HttpCookie cookie)
		{
			try
			{
				if (cookie == null)
					return new UserConfig();
				byte[] packed = MachineKey.Decode(cookie.Value, MachineKeyProtection.All);
				if (packed == null)
					return new UserConfig();
				MemoryStream packedStream = new MemoryStream(packed);

				MemoryStream mem1 = new MemoryStream();
				// The packed bytes are decompressed into mem1, which is rewound before the
				// binder-restricted deserialize reads it.
				Archiver.Decompress(packedStream, mem1, (int)packedStream.Length, false);
				mem1.Seek(0, SeekOrigin.Begin);

				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new CookieTypeBinder();
				return (UserConfig)bf.Deserialize(mem1);
			}
			catch (Exception)
			{
				return new UserConfig();
			}
		}

		/// <summary>
		/// Only types from the config's own assemblies, SelbeLiaLib (the document types' EDocType) and the
		/// core library are resolved, and delegate types are refused. Any other type makes Deserialize
		/// throw, which gives default settings.
		/// </summary>
		private sealed class CookieTypeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Builds an assembly-qualified name of the form "Namespace.Type, AssemblyName",
				// and gets null rather than an exception when it cannot be resolved.
				Type type = Type.GetType(string.Format("{0}, {1}", typeName, assemblyName), false);
				if (type == null || typeof(Delegate).IsAssignableFrom(type) || type.FullName == "System.DelegateSerializationHolder")
					throw new SerializationException("Type is not allowed in user config.");
				if (type.Assembly != typeof(UserConfig).Assembly
					&& type.Assembly != typeof(DocumentTypes).Assembly
					&& type.Assembly != typeof(BusinessLogic.KeyAndObjectItemID).Assembly
					&& type.Assembly != typeof(SelbeLiaLib.EDocType).Assembly
					&& type.Assembly != typeof(object).Assembly)
					throw new SerializationException("Type is not allowed in user config.");
				return type;
			}
		}
		#endregion

	}
}
