/*
 * Holds the project editor's settings as XML attributes. Plain auto-properties carry paths, flags
 * and names read from a settings file. The message and caption properties always return text from
 * the UI resources, and their setters drop whatever value they receive. ExpandedUserSettingsPath
 * builds a usable path from UserSettingsPath by expanding environment variables, replacing a
 * %ApplicationData% token and then resolving the result through TypesManager. The class also
 * declares PropertyChanged and has a helper that raises it by property name.
 */
using System;
using System.ComponentModel;
using AlvaVio.Framework.Core.Services;
using AlvaVio.Framework.UI.Helpers;
using AlvaVio.Library;
using System.Xml.Serialization;
using SelbeLia.Scheme;
using AlvaVio.Framework.Core.DataModel.Instances;
using AlvaVio.Framework.Core.DataModel.Types;
using AlvaVio.Framework.DbStore;
using AlvaVio.Framework.ProjectEditor.Settings;
using AlvaVio.Framework.UI.Properties;

namespace AlvaVio.Framework.ProjectEditor
{
	[Serializable]
	public class ProjectEditorConfig : INotifyPropertyChanged
	{
		/// <summary>
		/// Backing field for Name; both null and empty count as unset.
		/// </summary>
		private string _name;

		[XmlAttribute]
		public string Splash { get; set; }

		[XmlAttribute]
		public string Language { get; set; }

		[XmlAttribute]
		public string Theme { get; set; }

		[XmlAttribute]
		public string ThemePath { get; set; }

		[XmlAttribute]
		public string ProjectsPath { get; set; }

		[XmlAttribute]
		public bool IsSelectFolderEnabled { get; set; }

		[XmlAttribute]
		public bool IsSelectTypeEnabled { get; set; }

		[XmlAttribute]
		public bool IsSelectConfigEnabled { get; set; }

        [XmlAttribute]
        public string Stores { get; set; }

        [XmlAttribute]
        public string ConfigPath { get; set; }

		[XmlAttribute]
		public string DefaultConfig { get; set; }

		[XmlAttribute]
		public string Name
		{
			// Setting Name to "" and reading it back gives the resource default, not "", because
			// null and empty are treated alike.
			get { return string.IsNullOrEmpty(_name) ? Resources.ProjectEditorConfig_ProjectEditorConfig_Редактор_проектов : _name; }
            set { _name = value; }
		}

		[XmlAttribute]
		public string ReadonlyText
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Только_для_чтения;
			}
			// XmlSerializer writes a property as an attribute only if it has a public getter and
			// setter, so this empty setter keeps the property in the XML. Any value read from a
			// file is discarded, so the text always comes from the current resources.
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string NewProjectButton
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Новый_проект;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string OpenProjectButton
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Открыть_проект;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string NewProjectName
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Проект;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string WindowIconPath { get; set; }

		[XmlAttribute]
		public string OpenBlockedProjectMessage
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Невозможно_открыть_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string SaveBlockedProjectMessage
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Невозможно_сохранить_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string CreateBlockedProjectMessage
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Невозможно_создать_проект__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string DeleteProjectRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Удалить_выбранный_проект_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string SystemConfigIsAbsentRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Конфигурация_проекта_в_системе_не_установлена__Установить_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string DeleteExistsProjectMessage
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Удаление_невозможно__Проект_уже_используется_или_файл_имеет_атрибут__только_для_чтения__;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string RewriteExistProjectRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Проект_уже_существует__Перезаписать_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string RevertToActionRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Произвести_откат_к_началу_сессии_действия_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string DeleteToActionRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Удалить_из_истории_все_записи_с_начала_до_указанной_сессии_действия_включительно_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string ClearHistoryRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Полностью_очистить_историю_версий_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string CloseWindowRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Закрыть_окно_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string SaveProjectRequest
		{
			get
			{
				return Resources.ProjectEditorConfig_ProjectEditorConfig_Проект_был_изменен__Сохранить_внесенные_изменения_;
			}
			set
			{
				// ignored
			}
		}

		[XmlAttribute]
		public string UserSettingsPath { get; set; }

		[XmlAttribute]
		public string EditorVisualType { get; set; }

		/// <summary>
		/// XmlIgnore keeps this derived value out of the serialized XML; it is recomputed on every
		/// read.
		/// </summary>
		[XmlIgnore]
		public string ExpandedUserSettingsPath
		{
			get
			{
				// UserSettingsPath must not be null, because ExpandEnvironmentVariables throws on
				// null and the constructor does not set it. Environment variables are expanded
				// first. A %ApplicationData% token that is not a defined variable is left as-is by
				// that call, so the Replace that follows can still substitute the helper's path
				// for it.
				string exPath = UserSettingsPath;

				// разворачиваем переменные окужания
				exPath = Environment.ExpandEnvironmentVariables(exPath);

				// разворачиваем специальные переменные
				exPath = exPath.Replace("%ApplicationData%", EnvironmentHelper.GetProjectsPath(EnvironmentStorages.ApplicationData, ""));
				// Resolution runs last, so TypesManager sees the text after both substitutions.
				exPath = TypesManager.ResolvePath(exPath);

				return exPath;
			}
		}


		/// <summary>
		/// XmlSerializer calls this parameterless constructor before it applies attributes, so any
		/// attribute missing from the file keeps these defaults. The paths start empty rather than
		/// null, folder and type selection are on, config selection is left false, and
		/// EditorVisualType gets a default name.
		/// </summary>
		public ProjectEditorConfig()
		{
			ConfigPath = "";
			ProjectsPath = "";

			IsSelectFolderEnabled = true;
			IsSelectTypeEnabled = true;

			EditorVisualType = "AlvaVio.Project.Editor";
		}

	    public event PropertyChangedEventHandler PropertyChanged;

	    /// <summary>
	    /// Raises PropertyChanged for the given name, and does nothing when there are no
	    /// subscribers.
	    /// </summary>
	    private void NotifyPropertyChanged(string name)
	    {
	        if (PropertyChanged != null)
	        {
	            PropertyChanged(this, new PropertyChangedEventArgs(name));
	        }
	    }
	}
}
