using System.Linq;
using AlvaVio.Library;
using System.Xml.Serialization;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.Core.Services.Project;
using AlvaVio.Framework.Core.Services.Project.Persistance;
using AlvaVio.Framework.Core.DataModel.Instances;

namespace AlvaVio.Framework.Core.DataModel.Types.Persist
{
	public class PersistProjectTemplateType : PersistTypeBase
	{
		public override TypeKind TypeKind { get { return TypeKind.ProjectTemplate; } }

		/// <summary>
		/// Порядок сортировки.
		/// </summary>
		/// 
		[XmlAttribute]
		public int Order;

		/// <summary>
		/// Имя типа проекта.
		/// </summary>
		[XmlAttribute]
		public string ProjectType;

		/// <summary>
		/// Команды, выполняемые после создания нового дерева проектов.
		/// </summary>
		/// <remarks>Каждая команда <see cref="PersistItemServiceCommand"/> создает подходящую команду <see cref="ItemServiceCommand"/>, хранимую в <see cref="ProjectTemplateType.InitCommands"/>.</remarks>
		/// 
		/// <seealso cref="ProjectTreeLoaderService.CreateProjectTree(ProjectTemplateType)"/>
		[XmlElement("InitCommand")]
		public PersistItemServiceCommand[] InitCommands { get; set; }

		/// <summary>
		/// Создать объект типа
		/// </summary>
		/// <param name="loader">Загрузчик типов</param>
		public override void CreateType(PersistTypesLoader loader)
		{
			// Order must be set before the base runs, which works on CreatedType.
			CreatedType = new ProjectTemplateType { Order = Order };
			base.CreateType(loader);
		}

		/// <summary>
		/// Инициализировать объект типа
		/// </summary>
        /// <seealso cref="ProjectTreeLoaderService.CreateProjectTree(ProjectTemplateType)"/>
		public override void InitType()
		{
			base.InitType();

			var projectTemplateType = (ProjectTemplateType)CreatedType;
			// The project type is resolved by name after every type has been created.
			projectTemplateType.ProjectType = Loader.TypesManager.GetProjectType(ProjectType);

			if (InitCommands != null)
			{
				// Every persisted command becomes a runtime command; without InitCommand elements
				// the template keeps its default commands.
				projectTemplateType.InitCommands = InitCommands
					.Select(command => command.CreateObject())
					.ToArray();
			}
		}

		/// <summary>
		/// Создать объект (шаблона) типа по прототипу.
		/// </summary>
		/// <returns><see cref="ProjectTemplateType"/> тип проекта.</returns>
		public ProjectTemplateType CreateProjectTemplateType()
		{
			// Creates a fresh template object each call and resolves its project type through the
			// global TypesManager, not the loader.
			var loadedType = CreatedType;
			CreateType(Loader);
			InitType();
			
			var projectTemplateType = CreatedType as ProjectTemplateType;
			CreatedType = loadedType;
			projectTemplateType.ProjectType = TypesManager.Instance.GetProjectType(ProjectType);

			return projectTemplateType;
		}
	}
}
