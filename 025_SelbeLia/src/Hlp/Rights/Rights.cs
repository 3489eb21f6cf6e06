/*
 * Builds a project's list of rights once, in the constructor. It reads an unmanaged array of
 * RIGHT_DEF records through IRightList.GetRights and keeps the raw copies. A record with a
 * non-empty right GUID gives one entry. A record with an empty GUID whose category flags hold the
 * document-right bit gives one entry per project document type; these share the category GUID and
 * differ in Param.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;
using SelbeLia.Hlp.Documents;
using SelbeLiaLib;

namespace SelbeLia.Hlp.Rights
{
	public class RightListHlp : ReadOnlyCollection<RightDefinition>
	{
		private readonly IProjectHlp _project;
		private readonly ReadOnlyCollection<RIGHT_DEF> _rawRights;

		public RightListHlp(IProjectHlp project) : base(new List<RightDefinition>())
		{
			_project = project;			
			List<RIGHT_DEF> rawData = new List<RIGHT_DEF>();
			IRightList rl = (IRightList)_project.Project.RightList;
			int c;
			// GetRights writes a pointer to the first record into this one-pointer cell, and
			// ReadIntPtr fetches it.
			IntPtr l = Marshal.AllocCoTaskMem(Marshal.SizeOf(typeof(IntPtr)));
			rl.GetRights(out c, l);
			IntPtr pl = Marshal.ReadIntPtr(l);
			for (int i = 0; i < c; i++ )
			{
				RIGHT_DEF g = (RIGHT_DEF) Marshal.PtrToStructure(pl, typeof (RIGHT_DEF));
				// Records lie back to back, so the cursor steps by the marshalled size; with c = 3
				// it reads at offsets 0, s and 2s.
				pl = pl + Marshal.SizeOf(typeof (RIGHT_DEF));
				rawData.Add(g);
			}
			_rawRights = new ReadOnlyCollection<RIGHT_DEF>(rawData);
			foreach (RIGHT_DEF g in _rawRights)
			{
				if (g.guidRight != Guid.Empty)
				{
					Items.Add(new RightDefinition
					{
						ID = g.guidRight,
						Name = g.szRight,
						CategoryName = g.szCategory,
						Flags = (ERightFlags) g.dwRightFlags			
					});
				}
				else if ((g.dwCategoryFlags & (int) ERightCategoryFlags.RCF_DOCUMENT_RIGHT) != 0)
				{
					foreach (DocumentType t in _project.DocumentTypes)
					{
						Items.Add(new RightDefinition
						{
							ID = g.guidCategory,
							Name = t.Name,
							Param = t.strTypeID,
							CategoryName = g.szCategory,
							Flags = (ERightFlags)g.dwCategoryFlags
						});
					}
				}
			}
		}

		/// <summary>
		/// This is a linear search that returns the first match, so for a document right it gives
		/// the entry of the first document type. It throws ArgumentException when nothing matches.
		/// </summary>
		public RightDefinition this[Guid id]
		{
			get
			{
				foreach (RightDefinition item in Items)
				{
					if (item.ID == id)
						return item;
				}
				throw new ArgumentException("Не найдено действие " + id);
			}
		}

		public ReadOnlyCollection<RIGHT_DEF> RawRights { get { return _rawRights; } }
	}

	public class RightDefinition
	{
		public string CategoryName;
		public string ParentName;
		public Guid ParentID;
		public string Name;
		public Guid ID;
		public string Param;
		public ERightFlags Flags;

		public override string ToString()
		{
			if (!String.IsNullOrEmpty(CategoryName))
			{
				return CategoryName + " " + Name;
			} 
			return Name;
		}
	}
}
