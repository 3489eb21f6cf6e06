/*
 * XML-serializable record of a user's password length and whether the password is complex, both
 * stored as attributes.
 */
using System.Xml.Serialization;
using AlvaVio.Library.Persistence;

namespace SelbeLia.Hlp
{
	[SerializationType(SerializationType.Xml)]
	public class UserPasswordInfo
	{
		public UserPasswordInfo()
		{
		}

		public UserPasswordInfo(uint passwordLength, bool passwordIsComplex)
		{
			PasswordLength = passwordLength;
			PasswordIsComplex = passwordIsComplex;
		}

		[XmlAttribute]
		public uint PasswordLength;

		[XmlAttribute]
		public bool PasswordIsComplex;
	}
}
