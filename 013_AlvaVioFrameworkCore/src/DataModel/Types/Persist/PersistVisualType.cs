/*
 * Builds a VisualType, copying Browsable and UseSingleDoc before base.CreateType runs;
 * UseSingleDoc stays true unless the XML sets it, because its initializer runs before
 * deserialization.
 */
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	public class PersistVisualType : PersistTypeBase
	{
		public override TypeKind TypeKind
		{
			get
			{
				return DataModel.Types.TypeKind.Visual;
			}
		}

		public override void CreateType(PersistTypesLoader loader)
        {
            CreatedType = new VisualType() { Browsable = Browsable, UseSingleDoc = UseSingleDoc };
            base.CreateType(loader);
        }

        /// <summary>
        /// Соответствует ли концепции single doc
        /// </summary>
        [XmlAttribute]
        public bool UseSingleDoc = true;
    }

}
