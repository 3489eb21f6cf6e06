using AlvaVio.Library;
using AlvaVio.Framework.Core.DataModel.Instances;
namespace AlvaVio.Framework.Core.DataModel.Types
{
	/// <summary>
	/// Тип проекта
	/// </summary>
	public class ProjectType : TypeBase
	{
		public override TypeKind TypeKind
		{
			get
			{
				return TypeKind.Project;
			}
		}

		/// <summary>
		/// Является ли проект по умолчанию
		/// </summary>
		public bool IsDefault;

		/// <summary>
		/// Закреплять ли проект автоматически
		/// </summary>
		public bool AutoPin { get; set; }

		/// <summary>
		/// The new project instance is registered before it is returned.
		/// </summary>
		protected override InstanceBase CreateInstanceImpl()
		{
			var instance = new ProjectInstance();
		    instance.Register();

		    return instance;
		}
	};
}
