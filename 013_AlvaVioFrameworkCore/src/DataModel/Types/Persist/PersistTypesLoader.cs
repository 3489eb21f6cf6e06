using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	/// <summary>
	/// Загрузчик описаний типов из XML файлов каталога Config\Types
	/// </summary>
	public class PersistTypesLoader
	{
		private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(PersistTypesFile));

		private readonly List<PersistTypeBase> _persistTypes = new List<PersistTypeBase>();
		private readonly Dictionary<TypeBase, PersistTypeBase> _persistByType = new Dictionary<TypeBase, PersistTypeBase>();

		public PersistTypesLoader(TypesManager typesManager)
		{
			TypesManager = typesManager;
		}

		/// <summary>
		/// Реестр, в который регистрируются типы (null при чтении описаний без регистрации)
		/// </summary>
		public TypesManager TypesManager { get; private set; }

		/// <summary>
		/// Чтение всех файлов описаний типов каталога: алиасы, конвертеры и сами типы
		/// </summary>
		public void Scan(DirectoryInfo directory)
		{
			var persistTypes = new List<PersistTypeBase>();
			foreach (var pair in ReadFiles(directory))
			{
				var file = pair.Value;
				if (file.TypeReferences != null)
					foreach (var reference in file.TypeReferences)
					{
						reference.Scope = pair.Key;
						TypesManager.AddTypeReference(reference);
					}
				if (file.TypeConverterDefs != null)
					foreach (var converter in file.TypeConverterDefs)
						TypesManager.AddTypeConverterDef(converter.CreateDef(TypesManager));
				if (file.Types != null)
					persistTypes.AddRange(file.Types);
			}
			var extensions = Extensions(persistTypes);
			foreach (var pair in extensions.Where(pair => pair.Key.OtherElements != null))
				(pair.Value.OtherElements ?? (pair.Value.OtherElements = new List<System.Xml.XmlElement>())).AddRange(pair.Key.OtherElements);
			foreach (var persistType in persistTypes.Where(t => !extensions.ContainsKey(t)))
				AddType(persistType);
		}

		/// <summary>
		/// A declaration without a base type of a type that another file declares adds its services to that declaration
		/// (the last one with a base type, else the first one): extension -> declaration
		/// </summary>
		private static Dictionary<PersistTypeBase, PersistTypeBase> Extensions<T>(List<T> persistTypes) where T : PersistTypeBase
		{
			var extensions = new Dictionary<PersistTypeBase, PersistTypeBase>();
			foreach (var group in persistTypes.GroupBy(t => new { t.Name, t.TypeKind }).Where(g => g.Count() > 1))
			{
				var declared = group.LastOrDefault(t => !string.IsNullOrEmpty(t.BaseType)) ?? group.First();
				foreach (var extension in group.Where(t => t != declared && string.IsNullOrEmpty(t.BaseType)))
					extensions[extension] = declared;
			}
			return extensions;
		}

		/// <summary>
		/// Чтение описаний типов проектов без регистрации
		/// </summary>
		public void ScanProjectTypes(DirectoryInfo directory, Dictionary<string, PersistProjectType> types)
		{
			var projectTypes = ReadFiles(directory).Where(pair => pair.Value.Types != null).SelectMany(pair => pair.Value.Types).OfType<PersistProjectType>().ToList();
			var extensions = Extensions(projectTypes);
			foreach (var type in projectTypes.Where(t => !extensions.ContainsKey(t)))
				types[type.NameOrDisplayName] = type;
		}

		/// <summary>
		/// Чтение описаний шаблонов проектов без регистрации
		/// </summary>
		public void ScanProjectTemplateTypes(DirectoryInfo directory, Dictionary<string, PersistProjectTemplateType> types)
		{
			foreach (var type in ReadFiles(directory).Where(pair => pair.Value.Types != null).SelectMany(pair => pair.Value.Types).OfType<PersistProjectTemplateType>())
				types[type.NameOrDisplayName] = type;
		}

		/// <summary>
		/// Создание типа по описанию и регистрация его в реестре
		/// </summary>
		public void AddType(PersistTypeBase persistType)
		{
			persistType.CreateType(this);
			TypesManager.AddType(persistType.CreatedType);
			_persistTypes.Add(persistType);
			_persistByType[persistType.CreatedType] = persistType;
		}

		/// <summary>
		/// Инициализация загруженных типов: базовые типы, сервисы и их конфигурации
		/// </summary>
		public void InitTypes()
		{
			foreach (var persistType in _persistTypes.ToArray())
				persistType.InitType();
			foreach (var persistType in _persistTypes.ToArray())
				persistType.InitServices(this);
		}

		public PersistTypeBase GetPersistTypeByTypeBase(TypeBase type)
		{
			PersistTypeBase persistType;
			if (!_persistByType.TryGetValue(type, out persistType))
				throw new ArgumentException(string.Format("Нет описания типа {0}", type));
			return persistType;
		}

		/// <summary>
		/// Файлы описаний каталога (по имени файла)
		/// </summary>
		private static IEnumerable<KeyValuePair<string, PersistTypesFile>> ReadFiles(DirectoryInfo directory)
		{
			if (!directory.Exists)
				yield break;
			foreach (var fileInfo in directory.GetFiles("*.xml").OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
			{
				PersistTypesFile file;
				using (var stream = fileInfo.OpenRead())
					file = (PersistTypesFile)Serializer.Deserialize(stream);
				yield return new KeyValuePair<string, PersistTypesFile>(fileInfo.Name, file);
			}
		}
	}
}
