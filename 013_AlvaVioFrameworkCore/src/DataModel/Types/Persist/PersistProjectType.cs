/*
 * Builds a ProjectType from XML, copying IsDefault and AutoPin into the new object before
 * base.CreateType runs; both stay false when their attributes are absent.
 */
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
    public class PersistProjectType : PersistTypeBase
    {
        public override TypeKind TypeKind
        {
            get
            {
                return DataModel.Types.TypeKind.Project;
            }
        }

        [XmlAttribute]
        public bool IsDefault;

        [XmlAttribute]
        public bool AutoPin { get; set; }

        public override void CreateType(PersistTypesLoader loader)
        {
            CreatedType = new ProjectType { AutoPin = AutoPin, IsDefault = IsDefault };
            base.CreateType(loader);
        }
    }
}
