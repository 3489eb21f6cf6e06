using System;
using System.IO;
using System.Windows.Forms;

namespace AlvaVio.Library
{
	/// <summary>
	/// атрибут Темы справки
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class HelpTopicAttribute : Attribute
	{
		public HelpTopicAttribute(int topicID)
		{
			// Uses the executable's name with .chm, e.g. App.exe gives App.chm.
			FileName = Path.GetFileNameWithoutExtension(Application.ExecutablePath) + ".chm";
			TopicID = topicID;
		}

		/// <summary>
		/// Идентификатор темы справки. 
		/// </summary>
		public int TopicID { get; }
		/// <summary>
		/// Имя файла с нужной темой. Если указано без расширения, добавляется ".chm".
		/// Если не определено, то используется имя исполняемого файла.
		/// </summary>
		public string FileName { get; }

		public HelpTopicAttribute(string fileName, int topicID)
		{
			// Any dot counts as an extension, so "user.guide" is kept as is and gets no .chm.
			if (fileName.IndexOf('.') < 0)
			{
				FileName = fileName + ".chm";
			}
			else
			{
				FileName = fileName;
			}
			TopicID = topicID;
		}
	}
}
