using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	/// <summary>
	/// Редактор конвертера в XML типов
	/// </summary>
	public class PersistEditorDef
	{
		[XmlAttribute]
		public string BaseType;

		[XmlAttribute]
		public string Type;
	}

	/// <summary>
	/// Конвертер в XML типов: &lt;TypeConverter Name="..." Type="алиас или имя типа"&gt;&lt;Editor BaseType="..." Type="..."/&gt;&lt;/TypeConverter&gt;
	/// </summary>
	public class PersistTypeConverterDef
	{
		[XmlAttribute]
		public string Name;

		[XmlAttribute]
		public string Type;

		[XmlElement("Editor")]
		public List<PersistEditorDef> Editors;

		public TypeConverterDef CreateDef(TypesManager typesManager)
		{
			return new TypeConverterDef
			{
				Name = Name,
				ConverterType = string.IsNullOrEmpty(Type) ? null : typesManager.ResolveType(Type),
				EditorDefs = Editors == null ? null : Editors.Select(editor => new EditorDef
				{
					BaseType = typesManager.ResolveType(editor.BaseType),
					Type = typesManager.ResolveType(editor.Type)
				}).ToList()
			};
		}
	}
}
