/*
 * Persisted config for the variable dialog service, written under XML root VarDialogService.
 */
using AlvaVio.Library.Persistence;
using AlvaVio.Framework.Core.Services.Base.Persistance;
using System.Xml.Serialization;

namespace SelbeLia.Scheme.UI.Services
{
    [XmlRoot("VarDialogService")]
    public class PersistVarDialogServiceConfig : PersistServiceBaseConfig { }
}
