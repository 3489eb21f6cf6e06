/*
 * Plain data holder for a document window's state: whether it is open, whether it is a separate
 * window or embedded, its position, size and handle, plus caption settings.
 * IAttributeHlp.DocumentInfo fills everything but Caption and CaptionAddState from one
 * GetDocumentInfo call.
 */
using System;

namespace SelbeLia.Hlp
{
	public class DocumentInfo
	{
		private bool _opened;

		/// <summary>
		/// Документ открыт
		/// </summary>
		public bool Opened
		{
			get { return _opened; }
			set { _opened = value; }
		}
		/// <summary>
		/// Obsolete alias that reads and writes the same field as Opened, so the two properties can
		/// never disagree.
		/// </summary>
		[Obsolete("Use Opened")]
		public bool Opend {
			get { return _opened; }
			set { _opened = value; }
		}

		private bool _asWindow;

		/// <summary>
		/// Документ в виде отдельного окна, иначе - вложен в родительскую схему
		/// </summary>
		public bool AsWindow
		{
			get { return _asWindow; }
			set { _asWindow = value; }
		}

		private int _x;
		public int X
		{ get { return _x; }
			set { _x = value; }
		}

		private int _y;
		public int Y
		{ get { return _y; }set { _y = value; }
		}

		private int _width;
		public int Width
		{ get { return _width; }
			set { _width = value; }
		}
		private int _height;
		public int Height
		{ get { return _height; }set { _height = value; }
		}

		private int _handle;
		public int Handle
		{ get { return _handle; }set { _handle = value; }
		}

		public string Caption;
		public bool CaptionAddState;
	}
}
