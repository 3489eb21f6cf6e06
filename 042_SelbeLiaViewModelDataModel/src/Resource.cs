using System.Windows;
using System.Xml.Serialization;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Ресурс (файл): изображение, видео, звук.
    /// </summary>
    public class Resource : BaseIDElement
    {
        /// <summary>
        /// Формат ресурса (PNG, GIF, SVG, MP4 ...).
        /// </summary>
        [XmlAttribute]
        public string ResourceFormat;

        public Size OriginalSize;

        /// <summary>
        /// Имя файла, под которым ресурс сохраняется в каталог вывода.
        /// </summary>
        [XmlAttribute]
        public string FileNameToSave;

        public byte[] Value;

        public Resource(UID parent)
            : base(parent)
        {
        }

        public Resource()
        {
        }
    }
}
