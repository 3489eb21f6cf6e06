/*
 * Describes a controller archive for editing in a property display: a number fixed at
 * construction, plus a name and an in-memory size that are set later. The controller tree-item
 * helper adds nothing to its base.
 */
using System;
using System.ComponentModel;
using AlvaVio.Library;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Controllers
{
	/// <summary>
	/// Определение архива контроллера.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(PropDispNameTypeConverter))]
	public class ControllerArchiveDef
	{
		private readonly int _id;
		private string _name;
		private uint _maxSize;

		public ControllerArchiveDef(int id)
		{
			_id = id;
		}

		[DisplayName("Номер")]
		public int ID
		{
			get { return _id; }
		}

		/// <summary>
		/// RefreshProperties.All makes a property display re-read every property after Name
		/// changes.
		/// </summary>
		[DisplayName("Название")]
		[RefreshProperties(RefreshProperties.All)]
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		[DisplayName("Размер архива в памяти, kB")]
		public uint MaxSize
		{
			get { return _maxSize; }
			set { _maxSize = value; }
		}

		public override string ToString()
		{
			return "";
		}
	}

	public class ControllerHlp : ITreeItemHlp
	{
		public ControllerHlp(ITreeItem treeItem) : base(treeItem)
		{
		}
	}
}
