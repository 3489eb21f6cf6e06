using System.Xml.Serialization;
using SelbeLia.Common;

namespace FB.Persist
{
}
