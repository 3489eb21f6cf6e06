/*
 * Thin wrapper over an open IMSDocument that exposes its window handle, window mode, server object
 * and owning attribute, and forwards Close and Save. The constructor rejects null, so a wrapper
 * always holds a document; IAttributeHlp.DocumentHlp returns null instead of building one when
 * nothing is open.
 */
using System;
using SelbeLiaLib;

namespace SelbeLia.Hlp
{
	public class IDocumentHlp
	{
		#region Fields =========================================================

		private readonly IMSDocument _document;

		#endregion

		public IDocumentHlp(IMSDocument document)
		{
			if (document == null)
				throw new Exception("document == null");
			_document = document;
		}

		/// <summary>
		/// Атрибут документа в дереве.
		/// </summary>
		public IAttributeHlp Attribute
		{
			get { return IAttributeHlp.New((IAttribute)_document.Attribute); }
		}

		public Int32 Window
		{
			get { return _document.Window; }
		}

		public bool OpenedAsWindow
		{
			get { return _document.OpenedAsWindow; }
		}

		/// <summary>
		/// Серверный экземпляр документа
		/// </summary>
		public Object ServerInstance
		{
			get { return _document.Server; }
		}

		public void Close()
		{
			_document.Close();
		}

		public void Save()
		{
			// Saves with an empty string as the name argument.
			_document.Save("");
		}
	}
}
