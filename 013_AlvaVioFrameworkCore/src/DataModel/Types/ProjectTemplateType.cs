using AlvaVio.Framework.Core.Services.Project;

namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Шаблон проекта: тип проекта и команды, выполняемые после создания дерева проекта
	/// </summary>
	public class ProjectTemplateType : TypeBase
	{
		public override TypeKind TypeKind
		{
			get { return TypeKind.ProjectTemplate; }
		}

		/// <summary>
		/// Порядок сортировки
		/// </summary>
		public int Order { get; set; }

		public ProjectType ProjectType { get; set; }

		public ItemServiceCommand[] InitCommands { get; set; } = new ItemServiceCommand[0];

		/// <summary>
		/// Шаблон-обертка (берется первым при поиске шаблона по имени)
		/// </summary>
		public bool IsWrap { get; set; }
	}
}
