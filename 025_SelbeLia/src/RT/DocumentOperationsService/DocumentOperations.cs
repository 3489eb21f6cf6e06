/*
 * Declares contracts for previewing, saving, printing and creating default documents from an
 * attribute, plus enums for file format, operation source, page orientation and scale type.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using SelbeLia.Hlp;
using SelbeLia.Resources.Localization;


namespace SelbeLia.RT.DocumentOperationsService
{
    /// <summary>
    /// context defaults to null, so callers may pass only the first three arguments.
    /// </summary>
    public delegate bool CheckSaveDelegate(bool isJournalMode, IAttributeHlp attribute, string documentDisplayName, string context = null);

    public enum FileFormats
    {
        Bmp = 0,
        Gif = 1,
        Jpeg = 2,
        Png = 3,
        Tif = 4,
        Wdp = 5,
        Xps = 6,
    }

    public interface IDocumentService
    {
        /// <summary>
        /// The Start methods return an IAsyncResult for tracking completion, while
        /// CreateDefaultDocument returns nothing.
        /// </summary>
        IAsyncResult StartPreview(IAttributeHlp attribute, DocumentOperationSettings settings, IMnemoInfoHlp mnemoInfo);

        IAsyncResult StartSave(IAttributeHlp attribute, DocumentOperationSettings settings);

        IAsyncResult StartPrint(IAttributeHlp attribute, DocumentOperationSettings settings);

        void CreateDefaultDocument(IAttributeHlp attribute, DocumentOperationSettings settings);
    }

    public interface IFileExport
    {
        string Filename { get; set; }
    }

    public enum OperationSource
    {
        InetClient = 0,
        FBDocumentControl = 1,
        Button = 2,
    }

    public enum PageOrientation
    {
        Книжный = 0,
        Альбомный = 1,
    }

    [TypeConverter(typeof(SelbeLiaLocalizedResourcesEnumConverter<ScaleType>))]
    public enum ScaleType
    {
        /// <summary>
        /// Each Display name pairs a culture tag with its text, for the converter that is typed on
        /// ScaleType.
        /// </summary>
        [Display(Name = "en-US,Resolution")]
        Разрешение = 0,
        [Display(Name = "en-US,Size")]
        Размеры = 1,
    }
}
