/*
 * Wraps a COM document attribute of a tree item and exposes its metadata, call settings, files and
 * open, print, save and navigation operations, forwarding most members to the wrapped IAttribute.
 * The static New factories choose a subclass by document type, and for reports by file extension.
 * Call settings come from the attribute itself or from the tree item's project, and for mnemo and
 * journal documents are written back into the tree item's list properties. IAttributesHlp wraps an
 * item's attribute collection, building a fresh wrapper through New for each enumeration or
 * lookup, and AddOrImport creates, adds and optionally opens a document, deleting it again if a
 * later step fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using SelbeLia.Common;
using SelbeLia.Documents;
using SelbeLia.Interfaces;
using SelbeLia.RT;
using SelbeLia.RT.ObjectCall;
using SelbeLiaLib;
using AlvaVio.Library;
using AlvaVio.Library.IO;
using AlvaVio.Library.Interop;

namespace SelbeLia.Hlp
{
	/// <summary>
	/// Класс для типизации документа, открытого на базе документа состояния ОО.
	/// </summary>
	public class IAttributeHlp
	{
		#region Enums ==========================================================

		/// <summary>
		/// Подтипы типизированных документов.
		/// </summary>
		public EDocType SubType
		{ get; set; } = EDocType.dtOther;

		#endregion

		#region Fields =========================================================

		/// <summary>
		/// The wrapped COM attribute; most properties and methods forward to it.
		/// </summary>
		private readonly IAttribute _attribute;

		#endregion

		#region Constructors & destructor ======================================

		/// <summary>
		/// Reports split by file extension: a DocFile ending in ".xls" gives ReportExcel, any other
		/// gives ReportNew. Unlisted types get a plain IAttributeHlp.
		/// </summary>
		public static IAttributeHlp New(IAttribute attribute)
		{
			switch (attribute.dtType)
			{
				case EDocType.dtMnemo:
					return new Mnemo(attribute);
				case EDocType.dtJournal:
					return new Journal(attribute);
				case EDocType.dtTrend:
					return new TrendNew(attribute);
				case EDocType.dtReport:
					return IsNewReport(attribute) ? (IAttributeHlp) new ReportNew(attribute) : new ReportExcel(attribute);
				default:
					return new IAttributeHlp(attribute);
			}
		}

		/// <summary>
		/// Used when creating a document by name; a trend ignores docTypeId, and any unlisted type
		/// throws ArgumentException instead of falling back to the base class.
		/// </summary>
		public static IAttributeHlp New(string name, EDocType docType, int docTypeId, bool isNewReport)
		{
			switch (docType)
			{
				case EDocType.dtMnemo:
					return new Mnemo(name, docTypeId);
				case EDocType.dtJournal:
					return new Journal(name, docTypeId);
				case EDocType.dtTrend:
					return new TrendNew(name);
				case EDocType.dtReport:
					return isNewReport ? (IAttributeHlp)new ReportNew(name) : new ReportExcel(name);
				default:
					throw new ArgumentException();
			}
		}

		/// <summary>
		/// Protected, so outside code obtains instances through the New factories.
		/// </summary>
		protected IAttributeHlp(IAttribute attribute)
		{
			_attribute = attribute;
		}

		#endregion

		#region Functions ======================================================

		/// <summary>
		/// Проверка корректности имени документа.
		/// </summary>
		/// <param name="strName">Имя документа.</param>
		public static bool IsDocNameCorrect(string strName)
		{
			// Unlike IAttributesHlp.IsDocNameCorrect, this version shows a warning box for the
			// user before returning false.
			if (strName.Length == 0)
			{
				MessageBoxHlp.Show("Имя документа не должно быть пустым", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				return false;
			}

			if (strName.IndexOfAny(".\"".ToCharArray()) >= 0 || strName.IndexOfAny("<>:/\\\\|?*".ToCharArray()) >= 0)
			{
				MessageBoxHlp.Show(String.Format("Имя документа не должно содержать символов '.', '\"', '<', '>', ':', '/', '\\', '|', '*' и '?' :\n{0}", strName), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}

		private static bool IsNewReport(IAttribute attribute)
		{
			// The extension test is case-sensitive, so for example ".xlsx" or ".XLS" counts as a
			// new report.
			return attribute.dtType == EDocType.dtReport && Path.GetExtension(attribute.DocFile) != ".xls";
		}

		#endregion

		#region Properties =====================================================

		public IAttribute Attribute
		{
			get { return _attribute; }
		}

		public ITreeItemHlp TreeItem
		{
			// Each read builds a new helper from the tree object, so repeated reads do not return
			// the same instance.
			get { return (ITreeItemHlp)ITreeObjectHlp.CreateHlp((ITreeObject)_attribute.TreeItem); }
		}

		/// <summary>
		/// Список документов.
		/// </summary>
		public IAttributesHlp Attributes
		{
			get { return TreeItem.Attributes; }
		}

		/// <summary>
		/// Параметры вызова документа.
		/// </summary>
		public IMnemoInfoHlp MnemoInfo
		{
			get
			{
				// For types other than mnemo and journal, the attribute's own call info wins when
				// its call type is not ctNotAKK; otherwise the project-level info for this tree
				// item and editor name is used, and null when neither exists.
				if ((Type != EDocType.dtMnemo && Type != EDocType.dtJournal))
				{
					var info = _attribute.MnemoInfo as IMnemoInfo;
					if (info != null && info.CallType != (uint)ECallType.ctNotAKK)
						return new IMnemoInfoHlp(info);
				}

				IMnemoInfo attr = TreeItem.Project.GetDocumentInfo(TreeItem, TypeName);
				if(attr != null)
					return new IMnemoInfoHlp(attr);
				
				return null;
			}
			set
			{
				// Mnemo documents outside the system tree and all journal documents store the info
				// in the tree item's list property keyed by editor ID and name; everything else,
				// including a mnemo in the system tree, stores it on the attribute. value must not
				// be null because value.Info is read.
				if (Type == EDocType.dtMnemo && !TreeItem.InSystemTree)
				{
					TreeItem.Properties.AddListProperty(ListID.MnemoInfo, TypeID, Name, false, value.Info);
					TreeItem.ApplyChange("Изменение настроек открытия " + FullDisplayName);
					return;
				}

				if (Type == EDocType.dtJournal)
				{
					TreeItem.Properties.AddListProperty(ListID.JournalInfo, TypeID, Name, false, value.Info);
					TreeItem.ApplyChange("Изменение настроек открытия " + FullDisplayName);
					return;
				}
				_attribute.MnemoInfo = value.Info;
				_attribute.ApplyChange("");
			}
		}

		public IMnemoInfoHlp CurrentCallInfo
		{
			get
			{
				MnemoInfo info = _attribute.CurrentCallInfo;
				if (info == null)
					return null;
				return new IMnemoInfoHlp(info);
			}
		}


		public IMSDocument Document
		{
			get { return (IMSDocument)_attribute.Document; }
		}

		public IDocumentHlp DocumentHlp
		{
			get
			{
				var doc = Document;
				if (doc == null)
					return null;
				return new IDocumentHlp(doc);
			}
		}

		public DocumentInfo DocumentInfo
		{
			get
			{
				// Returns a new snapshot filled from one GetDocumentInfo call; later changes to
				// the window are not reflected in it.
				var d = new DocumentInfo();
				bool docOpend, asWindow;
				int x, y, width, height, handle;
				_attribute.GetDocumentInfo(out docOpend, out asWindow, out x, out y, out width, out height, out handle);
				d.Opened  = docOpend;
				d.AsWindow = asWindow;
				d.X = x;
				d.Y = y;
				d.Width = width;
				d.Height = height;
				d.Handle = handle;
				return d;
			}
		}

		public Stream DocumentStream
		{
			get
			{
				var s = _attribute.DocumentStream;
				// When the attribute has no stream, an empty MemoryStream is returned, so callers
				// never receive null here.
				if (s != null)
					return COM.ComStream2Stream((UCOMIStream)s);
				return new MemoryStream();
			}
		}

		public String DocFile
		{
			get { return _attribute.DocFile; }
		}

		/// <summary>
		/// Имя документа.
		/// </summary>
		public String Name
		{
			get { return _attribute.Name; }
		}

		/// <summary>
		/// Отображаемое имя документа.
		/// </summary>
		public String DisplayName
		{
			get { return _attribute.DisplayName; }
		}

		/// <summary>
		/// Полное отображаемое имя документа.
		/// </summary>
		public String FullDisplayName
		{
			// Display name comes first: DisplayName "Main" on item "Plant.Unit1" gives "Main -
			// Plant.Unit1".
			get { return string.Format("{1} - {0}", TreeItem.FullName, DisplayName); }
		}

		public string DirForRTDocuments
		{
			get { return _attribute.DirForRTDocuments; }
		}

		public string DocumentDisplayName
		{
			get
			{
				// MnemoInfo may be null, in which case the default name is built below.
				var docData = MnemoInfo?.StringDocData;
				if (!String.IsNullOrEmpty(docData))
					return docData;

				// Example: DisplayName "Main" with KKS "10ABC" gives "Main (10ABC)".
				return DisplayName + " (" + TreeItem.GetKKSOrName(EKKSUsing.kksuseDocumentWindow) + ")";
			}
		}

		/// <summary>
		/// Идентификатор документа.
		/// </summary>
		public Int32 ID
		{
			get { return _attribute.Id; }
		}

		public Int32 RID
		{
			get { return _attribute.RID; }
		}

		/// <summary>
		/// Id редактора документа.
		/// </summary>
		public Int32 TypeID
		{
			get { return _attribute.DocTypeID; }
		}

		/// <summary>
		/// Является ли типизированным.
		/// </summary>
		public bool IsTyped
		{
			get { return _attribute.dtType == EDocType.dtMnemo || _attribute.dtType == EDocType.dtJournal; }
		}

		/// <summary>
		/// Имя редактора документа.
		/// </summary>
		public String TypeName
		{
			get { return _attribute.EditorName; }
		}

		/// <summary>
		/// Тип документа.
		/// </summary>
		public EDocType Type
		{
			get { return _attribute.dtType; }
		}

		public bool SupportPins
		{
			// && binds tighter than ||, so a mnemo always supports pins and a trend only when
			// DocFile ends with ".mtc".
			get { return _attribute.dtType == EDocType.dtMnemo || _attribute.dtType == EDocType.dtTrend && _attribute.DocFile.EndsWith(".mtc"); }
		}

		public ITreePinHlp[] Pins
		{
			get
			{
				// Attributes that are not function blocks have no pins and yield an empty array
				// rather than null.
				IFunkBlock fb = _attribute as IFunkBlock;
				if (fb == null)
					return new ITreePinHlp[0];
				List<ITreePinHlp> pins = new List<ITreePinHlp>();
				foreach (ITreePin pin in fb._NewEnum().EnumVar2Array())
					pins.Add(ITreePinHlp.CreateTreePinHlp(pin));
				return pins.ToArray();
			}
		}

		public bool Opened
		{
			get
			{
				// True exactly when the attribute currently has a document object.
				return DocumentHlp != null;
			}
		}

		/// <summary>
		/// Серверная часть документа.
		/// </summary>
		public IMSProxyManager ProxyManager
		{
			get { return (IMSProxyManager)_attribute.ProxyManager; }
		}


		/// <summary>
		/// Номер в таблице циклических документов.
		/// </summary>
		public int IndexInCycle
		{
			get { return _attribute.IndexInCycle; }
		}

		/// <summary>
		/// Указывает, что у документа есть сохраненные варианты.
		/// </summary>
		public bool HasSavedDocuments
		{
			get { return Type == EDocType.dtMnemo || Type == EDocType.dtTrend || Type == EDocType.dtReport || Type == EDocType.dtJournal; }
		}

		public Size DefaultSize
		{
			get
			{
				var info = MnemoInfo;
				// A positive width from the call info wins and its height is taken as it is;
				// otherwise the attribute's own default size is used.
				if (info != null && info.Width > 0)
					return new Size(info.Width, info.Height);

				int width, height;
				_attribute.GetDefaultSize(out width, out height);
				return new Size(width, height);
			}
		}

		public bool IsTemplate
		{
			// True only when the wrapped object is an AttributeImpl instance.
			get { return _attribute is AttributeImpl; }
		}

		public bool IsNewReportContext
		{
			get { return IsNewReport(_attribute); }
		}

		public string DocumentOperationsService
		{
			get { return _attribute.DocumentOperationsService; }
		}

		#endregion

		#region Методы =========================================================

		public const string ReportRightParam = "#R";
		public const string TrendRightParam = "#T";
		public const string JournalGeneralRightParam = "#J,1";
		public const string JournalNotAckedRightParam = "#J,2";
		public const string JournalActiveRightParam = "#J,3";

		/// <summary>
		/// Открыть документ.
		/// </summary>
		public void Open()
		{
			Open(false, false, ECallType.ctAny);
		}


		/// <summary>
		/// Открыть документ.
		/// </summary>
		/// <param name="createScript">Необходимость создать скрипт</param>
		/// <param name="newDoc">Открыть новый документ</param>
		/// <param name="callType">Способ открытия</param>
		public void Open(bool createScript, bool newDoc, ECallType callType)
		{
			// Boolean options are passed to the COM call as 0 or 1.
			_attribute.OpenDocument(createScript ? 1 : 0, newDoc ? 1 : 0, (int)callType);
		}

		/// <summary>
		/// Открыть документ.
		/// </summary>
		/// <param name="parentHWND">Параметры открытия</param>
		/// <param name="newWindow">Открыть в новом HMI</param>
		public void Open(int parentHWND, bool newWindow)
		{
			MnemoInfo info = new MnemoInfoClass();
			info.OwnerWindow = parentHWND;
			// Without newWindow the call type keeps the default of a new MnemoInfoClass.
			if (newWindow)
				info.CallType = (int)ECallType.ctParams;
			_attribute.OpenDocumentEx((MnemoInfo) info);
		}

		/// <summary>
		/// Открыть документ с использованием параметров вызова.
		/// </summary>
		/// <param name="info">Параметры вызова</param>
		public void Open(IMnemoInfo info)
		{
			_attribute.OpenDocumentEx((MnemoInfo)info);
		}

		public void Open(IMnemoInfoHlp info)
		{
			_attribute.OpenDocumentEx((MnemoInfo)info.Info);
		}

		/// <summary>
		/// Открыть документ с использованием параметров окна-источника, в котором открыт объект.
		/// </summary>
		/// <param name="sourceWindow">Параметры окна-источника</param>
		public void OpenFromSourceWindow(IMnemoInfoHlp sourceWindow)
		{
			// A null source window, or one with neither a screen ID nor a non-empty rectangle,
			// falls back to a plain Open().
			var screenId = sourceWindow?.ScreenID;
			var rect = sourceWindow?.SourceWindowRect;
			if (String.IsNullOrEmpty(screenId) && (!rect.HasValue || rect.GetValueOrDefault().IsEmpty))
			{
				Open();
				return;
			}

			// Starts from MnemoInfo?.Clone(), or a new info when there is none, and overwrites
			// only the screen ID and rectangle that are actually set.
			var info = MnemoInfo?.Clone() ?? IMnemoInfoHlp.New();

			if (!String.IsNullOrEmpty(screenId))
				info.ScreenID = screenId;
			if (rect.HasValue && !rect.GetValueOrDefault().IsEmpty)
				info.SourceWindowRect = rect.Value;

			_attribute.OpenDocumentEx((MnemoInfo)info.Info);
		}

		/// <summary>
		/// Открыть сохраненный вариант документа.
		/// </summary>
		public void OpenSavedDocuments()
		{
			_attribute.OpenSavedDocuments();
		}

		/// <summary>
		/// Открыть скрыто.
		/// </summary>
		public void OpenHidden()
		{
			_attribute.OpenHidden();
		}

		/// <summary>
		/// Показать документ скрыто и перевести в режим исполнения.
		/// </summary>
		public void OpenHiddenAndToRuntime()
		{
			_attribute.OpenHiddenAndToRuntime();
		}

		/// <summary>
		/// Печать документа.
		/// </summary>
		public void Print(IMnemoInfoHlp info = null)
		{
			// A null info is passed on to the COM call as null.
			_attribute.Print((MnemoInfo)info?.Info);
		}

		public void Preview(bool close, IMnemoInfoHlp info = null)
		{
			_attribute.Preview(close ? 1 : 0, (MnemoInfo)info?.Info);
		}

		/// <summary>
		/// Сохранить текущий документ по указанному имени.
		/// </summary>
		public void Save(string name, string param, IMnemoInfoHlp info = null)
		{
			_attribute.SaveRTCopyEx(name, param, (MnemoInfo)info?.Info);
		}

		public void Rename(String name, bool createScript)
		{
			_attribute.Rename(name, createScript);
		}

		public void Close(IMnemoInfoHlp info = null)
		{
			_attribute.Close((MnemoInfo)info?.Info);
		}

		public void ReinstallDocument(IBrowseFB fb)
		{
			_attribute.ReinstallDocument(fb);
		}

		public void ResetCompressedImage()
		{
			_attribute.ResetCompressedImage();
		}

		public void OnDocumentPinSpaceChanged()
		{
			_attribute.OnDocumentPinSpaceChanged();
		}

		/// <summary>
		/// Получить отображаемое имя документа.
		/// </summary>
		/// <param name="info">Параметры вызова документа</param>
		/// <returns>Отображемое имя</returns>
		public string GetDocumentDisplayName(IMnemoInfoHlp info)
		{
			// Without call info this gives DocumentDisplayName. With info, the object state name
			// is appended only when CaptionAddState is set, ObjectStateID is positive, a runtime
			// manager exists, the object has a runtime manager and the name is non-empty, e.g.
			// "Main (10ABC) Running".
			if (info == null)
				return DocumentDisplayName;

			var docData = info.StringDocData;
			if (String.IsNullOrEmpty(docData))
				docData = DisplayName + " (" + TreeItem.GetKKSOrName(EKKSUsing.kksuseDocumentWindow) + ")";

			if (!info.CaptionAddState || info.ObjectStateID <= 0 || !RTManager.HasInstance)
				return docData;

			var objrtManager = RTManager.Instance.GetService<IOcRtManager>().FindObjectRtManager(TreeItem);
			if (objrtManager == null)
				return docData;

			var stateName = objrtManager.GetStateName(info.ObjectStateID);
			if (!String.IsNullOrEmpty(stateName))
				return docData + " " + stateName;

			return docData;
		}

		/// <summary>
		/// Получить полный путь к файлу группы сообщений.
		/// </summary>
		/// <param name="sType">Параметр, определяющий тип файла</param>
		/// <returns>Полный путь к файлу группы сообщений</returns>
		public String GetMnemoFile(EMnemoFileTypes sType)
		{
			// DocFile is used as a folder and each file type appends a fixed file name to it; an
			// unlisted type gives an empty string.
			switch (sType)
			{
				case EMnemoFileTypes.mftMain:
					return DocFile;
				case EMnemoFileTypes.mftImage:
					return DocFile + "\\image.bmp";
				case EMnemoFileTypes.mftXml:
					return DocFile + "\\mrt.mgs";

				case EMnemoFileTypes.mftResources:
					return DocFile + "\\resources.xml";

				case EMnemoFileTypes.mftControlsState:
					return DocFile + "\\mrt_controls.dat";
				case EMnemoFileTypes.mftControlsStateOptimized:
					return DocFile + "\\mrts_controls.dat";

				case EMnemoFileTypes.mftDocumentation:
					return DocFile + "\\Документация.html";
				case EMnemoFileTypes.mftXmlOptimized:
					return DocFile + "\\mrts.mgs";
				case EMnemoFileTypes.mftLinks:
					return DocFile + "\\links.xml";
				case EMnemoFileTypes.mftMacroFB:
					return DocFile + "\\macrovfb.xml";
				case EMnemoFileTypes.mftXmlOptimizedIfActual:
					{
						// Picks the optimized script only when the main script exists and the
						// optimized file is not older. A missing optimized file reports a very
						// early write time, so the main script is returned.
						var scriptFile = GetMnemoFile(EMnemoFileTypes.mftXml);
						var sscriptFile = GetMnemoFile(EMnemoFileTypes.mftXmlOptimized);
						if (File.Exists(scriptFile) && File.GetLastWriteTimeUtc(sscriptFile) >= File.GetLastWriteTimeUtc(scriptFile))
							return sscriptFile;
						return scriptFile;
					}
				default:
					return String.Empty;
			}
		}

		/// <summary>
		/// Заменяет мнемосхему на указанную.
		/// </summary>
		/// <param name="attr">Мнемосхема</param>
		public void GotoOtherDoc(IAttributeHlp attr)
		{
			ITreeItemHlp treeItem = TreeItem;
			// The target is addressed by its tree item's path relative to this document's tree
			// item, plus its document name.
			_attribute.GotoOtherDoc(treeItem.Project.GetRelativeName(treeItem, attr.TreeItem, false), attr.Name, 0);
		}

		public void GotoBackDocument(int direction = -1, bool closeSelf = true)
		{
			_attribute.GotoBackDocument(direction, closeSelf);
		}

		/// <summary>
		/// Создать контекст состояния объекта.
		/// </summary>
		/// <param name="objectStateId">Идентификатор состояния объекта</param>
		/// <param name="start">True - вычисления в контексте состояния запускаются по старту программы</param>
		/// <returns>Контекст состояния</returns>
		public IOcStateContextManager CreateStateContext(long objectStateId, bool start)
		{
			// Returns null when the state ID is not positive or no runtime manager exists. The
			// object's own runtime manager is preferred, and the global manager is asked only when
			// the object has none.
			if (objectStateId > 0 && RTManager.HasInstance)
			{
				var rtManager = RTManager.Instance.GetService<IOcRtManager>();
				var objrtManager = rtManager.FindObjectRtManager(TreeItem);
				if (objrtManager != null)
					return objrtManager.GetStateContext(objectStateId, false, start);

				return rtManager.GetStateContext(TreeItem, objectStateId, false, start);
			}
			return null;
		}

		#endregion
	}


	/// <summary>
	/// Список документов.
	/// </summary>
	public class IAttributesHlp : System.Collections.Generic.IEnumerable<IAttributeHlp>
	{
		#region Fields =========================================================

		private readonly IAttributes _attributes;
		private readonly ITreeItemHlp _treeItem;

		#endregion

		#region Constructors & destructor ======================================

		public IAttributesHlp(IAttributes attributes, ITreeItemHlp treeItem)
		{
			_attributes = attributes;
			_treeItem = treeItem;
		}

		#endregion

		#region IEnumerable<IAttributeHlp> members =============================


		#endregion

		#region Properties =====================================================

		/// <summary>
		/// Количество элементов в списке.
		/// </summary>
		public Int32 Count
		{
			get { return _attributes.Count; }
		}

		#endregion

		/// <summary>
		/// Used by LINQ calls on this class (Where, Any, FirstOrDefault); it wraps each attribute
		/// lazily through IAttributeHlp.New, so every enumeration builds new wrappers.
		/// </summary>
		IEnumerator<IAttributeHlp> System.Collections.Generic.IEnumerable<IAttributeHlp>.GetEnumerator()
		{
			foreach (IAttribute a in _attributes._NewEnum.EnumVar2Array())
				yield return IAttributeHlp.New(a);
		}

		/// <summary>
		/// A foreach written directly on this class binds to this public method, which wraps all
		/// attributes up front before iteration starts.
		/// </summary>
		public System.Collections.IEnumerator GetEnumerator()
		{
			var arr = new System.Collections.ArrayList();
			foreach (IAttribute a in _attributes._NewEnum.EnumVar2Array())
				arr.Add(IAttributeHlp.New(a));
			return arr.GetEnumerator();
		}

		#region Methods ========================================================

		/// <summary>
		/// Позволяет получить доступ к элементу списка по имени.
		/// </summary>
		public IAttributeHlp this[string name]
		{
			// Unlike FindAttribute, exceptions from the lookup are not caught here.
			get { return IAttributeHlp.New((IAttribute)_attributes.Item(name)); }
		}

		/// <summary>
		/// Возвращает документ по его имени. Если не найден, возвращает null.
		/// </summary>
		public IAttributeHlp FindAttribute(string name)
		{
			// Any exception from the lookup is swallowed, so a missing name and a failing lookup
			// both return null.
			try
			{
				var attr = (IAttribute) _attributes.Item(name);
				if (attr != null)
					return IAttributeHlp.New(attr);
			}
			catch (Exception)
			{
			}
			return null;
		}

		public IAttributeHlp FindByDisplayName(string name)
		{
			// Exact, case-sensitive match on display name; the first match wins.
			return this.FirstOrDefault(attr => attr.DisplayName == name);
		}

		/// <summary>
		/// Добавляет документ в список документов.
		/// </summary>
		/// <param name="attributeHlp">Документ.</param>
		public void Add(IAttributeHlp attributeHlp)
		{
			_attributes.AddAttribute(attributeHlp.Attribute);
		}

		/// <summary>
		/// Удаляет документ из списка.
		/// </summary>
		/// <param name="attribute">Документ.</param>
		public void Delete(IAttributeHlp attribute)
		{
			Delete(attribute, false, false, false);
		}

		public void Delete(IAttributeHlp attribute, bool refresh, bool createScript, bool partOfOtherScript)
		{
			// The document is removed by its Name, not by the wrapper instance.
			_attributes.DeleteAttribute(attribute.Name, refresh ? 1 : 0, createScript ? 1 : 0, partOfOtherScript ? 1 : 0);
		}

		public ReportNew AddReportNew(string name)
		{
			// Creates a new-style report and opens it in the editor; the Background variant
			// creates the same document without opening it.
			return (ReportNew) AddOrImport(name, EDocType.dtReport, 0, true, true, null);
		}

		public ReportNew AddReportNewBackground(string name)
		{
			return (ReportNew)AddOrImport(name, EDocType.dtReport, 0, true, false, null);
		}

		public IAttributeHlp AddReportExcel(string name)
		{
			return AddOrImport(name, EDocType.dtReport, 0, false, true, null);
		}

		public IAttributeHlp ImportReportNew(string fullPath, Action<IAttributeHlp> linkSaveAction)
		{
			// The document is named after the file without its extension. The file is copied into
			// the document folder as report.mrt, overwriting any existing copy, before
			// linkSaveAction runs. The document is not opened.
			return AddOrImport(Path.GetFileNameWithoutExtension(fullPath), EDocType.dtReport, 0, true, false, atr =>
			{
				var fileName = Path.Combine(atr.DocFile, "report.mrt");
				DirectoryHlp.CheckDirectory(fileName);
				File.Copy(fullPath, fileName, true);
				linkSaveAction(atr);
			});
		}

		/// <summary>
		/// Добавление или импорт нового документа.
		/// </summary>
		/// <param name="name">Имя документа</param>
		/// <param name="docType">Тип документа</param>
		/// <param name="docTypeId">Id редактора</param>
		/// <param name="isNewReport">Создавать новый тип отчета</param>
		/// <param name="open">Нужно ли открывать документ после добавления</param>
		/// <param name="importAction">Действие, которое выполнить перед открытием документа (Null если документ должен открыться на редактирование)</param>
		/// <returns>Созданный документ</returns>
		public IAttributeHlp AddOrImport(string name, EDocType docType, int docTypeId, bool isNewReport, bool open, Action<IAttributeHlp> importAction)
		{
			CheckDocName(name);
			// Rejects a display name already used by a document of the same type, ignoring case,
			// so "Report" and "report" collide.
			if (this.Where(attr => attr.Type == docType).Any(r => String.Compare(r.DisplayName, name, StringComparison.OrdinalIgnoreCase) == 0))
				throw new Exception("Документ с таким именем уже существует: " + name);

			IAttributeHlp attrubute = IAttributeHlp.New(name, docType, docTypeId, isNewReport);
			// Add sits outside the try block, so rollback by Delete covers only the import action
			// and the open.
			Add(attrubute);

			try
			{
				importAction?.Invoke(attrubute);
				if (open)
				{
					// A script is created only for plain creation; imported documents open without
					// one.
					bool createScript = importAction == null;
					attrubute.Open(createScript, true, ECallType.ctAny);
				}
			}
			catch (Exception)
			{
				// Any failure after adding deletes the new document again and rethrows the
				// original exception.
				Delete(attrubute);
				throw;
			}
			return attrubute;
		}

		public void CheckDocName(string name)
		{
			var errors = FindErrorsInDocName(name);
			if (errors != String.Empty)
				throw new ArgumentException(errors, "name");
		}

		public String FindErrorsInDocName(string name)
		{
			// Calls this class's static check, which shows no message box; null and empty names
			// are rejected.
			if (!IsDocNameCorrect(name))
				return string.Format("Имя документа не должно быть пустым или содержать символы '.', '\"', '<', '>', ':', '/', '\\', '|', '*' и '?' :{0}{1}", Environment.NewLine, name);
			return String.Empty;
		}

		public static bool IsDocNameCorrect(string name)
		{
			return !String.IsNullOrEmpty(name)
				   && !name.Contains(".")
				   && !name.Contains(Char.ConvertFromUtf32(34))
				   && !name.Contains("<")
				   && !name.Contains(">")
				   && !name.Contains(":")
				   && !name.Contains("/")
				   && !name.Contains("\\")
				   && !name.Contains("|")
				   && !name.Contains("*")
				   && !name.Contains("?");
		}

		#endregion

		#region LINQ

		/// <summary>
		/// Evaluated lazily, so each enumeration re-reads the collection and builds new wrappers.
		/// </summary>
		public IEnumerable<IAttributeHlp> Reports => this.Where(attribute => attribute.Type == EDocType.dtReport);

		#endregion
	}
}
