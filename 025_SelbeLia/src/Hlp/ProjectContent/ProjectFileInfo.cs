#region Using directives

using System;
using System.IO;
using System.Xml.Serialization;
using AlvaVio.Library.IO;

#endregion

namespace SelbeLia.Hlp.ProjectContent
{
    /// <summary>
    ///   Класс описывает файл проекта.
    /// </summary>
    [Serializable]
    public class ProjectFileInfo
    {
        #region Constructors and Destructors

        public ProjectFileInfo()
        {
        }

        /// <summary>
        /// Reads the file and hashes its content at construction; fails if the file cannot be
        /// opened.
        /// </summary>
        public ProjectFileInfo(string name, FileInfo file, FileTypes fileType, bool isRTFile)
        {
            Name = name;
            Path = file.FullName;
            Size = file.Length;
            // Hash is computed from the full path, which is then kept in Path.
            Hash = FileHlp.GetHashCode(Path);
            IsRTFile = isRTFile;
            FileType = fileType;
            FileTime = file.LastWriteTimeUtc;
        }

        /// <summary>
        /// Field-by-field copy, used by Clone so its entries are independent.
        /// </summary>
        public ProjectFileInfo(ProjectFileInfo fileInfo)
        {
            Name = fileInfo.Name;
            Path = fileInfo.Path;
            Size = fileInfo.Size;
            Hash = fileInfo.Hash;
            IsRTFile = fileInfo.IsRTFile;
            FileType = fileInfo.FileType;
            FileTime = fileInfo.FileTime;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Тип файла
        /// </summary>
        [XmlAttribute]
        public FileTypes FileType;

        /// <summary>
        /// Дата и время изменения файла
        /// </summary>
        [XmlAttribute]
        public DateTime FileTime;

        /// <summary>
        /// Имя файла относительно папки.
        /// </summary>
        [XmlAttribute]
        public string Name;

        /// <summary>
        /// Хеш код содержимого файла.
        /// </summary>
        [XmlAttribute]
        public string Hash;

        /// <summary>
        /// Размер файла.
        /// </summary>
        [XmlAttribute]
        public long Size;

        /// <summary>
        /// Если TRUE то файл содержит RT данные.
        /// </summary>
        [XmlAttribute]
        public bool IsRTFile;

        /// <summary>
        /// Полное имя файла.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public string Path;

        #endregion

        #region Public methods

        public override string ToString()
        {
            return string.Format("Name: {0}, Hash: {1}, Size: {2}, IsRtFile: {3}, FileType: {4}, FileTime: {5}, Path: {6}", Name, Hash, Size, IsRTFile, FileType, FileTime, Path);
        }

        #endregion
    }
}
