/*
 * Represents one saved copy of a document as a file named by the time it was made. CreateContent
 * chooses a timestamped name in the document's local directory and, if that file does not exist
 * yet, saves it either through the document itself or through a request service that is polled
 * until it reports completion. Fill instead attaches an existing file, and DateAndTime parses the
 * time back out of the name, which CompareTo uses to sort newest first. Subclasses override
 * DocumentSave to pass a filter.
 */
using System.IO;
using System;
using System.Diagnostics;
using BusinessLogic.Documents;
using Document = BusinessLogic.Documents.Document;
using System.Threading;
using SelbeLia.Interfaces;
using SelbeLiaLib;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using StartSaveRequest = SelbeLia.RT.ReportingService.RequestProcessor.StartSaveRequest;
using StartSaveResponse = SelbeLia.RT.ReportingService.RequestProcessor.StartSaveResponse;
using SaveStateRequest = SelbeLia.RT.ReportingService.RequestProcessor.SaveStateRequest;
using SaveStateResponse = SelbeLia.RT.ReportingService.RequestProcessor.SaveStateResponse;
using CloseRequest = SelbeLia.RT.ReportingService.RequestProcessor.CloseRequest;
using ErrorResponse = SelbeLia.RT.ReportingService.RequestProcessor.ErrorResponse;
using Message = SelbeLia.RT.ReportingService.RequestProcessor.Message;

namespace BusinessLogic.Request
{
    public class ContentRequest : IComparable
    {
        protected Document _document;
        private FileInfo _file;

        public virtual string Description
        {
            get
            {
                return "";
            }
        }

        public FileInfo File
        {
            get
            {
                return _file;
            }
        }

        public string Text
        {
            get
            {
                return DateAndTime.ToString();
            }
        }

        public DateTime DateAndTime
        {
            get
            {
                // A name like "yyyy-MM-dd 14_30_05" becomes "yyyy-MM-dd 14:30:05" for parsing; a
                // name without '_' gives MinValue, which sorts last.
                string fileName = Path.GetFileNameWithoutExtension(_file.Name);
                if (fileName.IndexOf('_') < 0)
                    return DateTime.MinValue;

                string s = fileName.Replace("_", ":");
                try
                {
                    return DateTime.Parse(s);
                }
                catch (Exception exc)
                {
                    TimedTrace.WriteException(false, exc);
                    // An unparsable name is logged and treated as the current time, so it sorts as
                    // the newest entry.
                    return DateTime.Now;
                }
            }
        }

        public string Key
        {
            get
            {
                return _file.FullName;
            }
        }

        public ContentRequest(Document document)
        {
            _document = document;
        }

        public bool Fill(FileInfo file)
        {
            _file = file;

            // Same rule as DateAndTime: only names that contain '_' are accepted as timestamped
            // copies.
            if (_file.Name.IndexOf('_') < 0)
                return false;
            else return true;
        }

        /// <summary>
        /// Shared by the base save and the IntervalContentRequest save; with 200 ms between polls
        /// it allows about 750 state checks if each request answers at once.
        /// </summary>
        protected readonly TimeSpan SaveTimeout = TimeSpan.FromMinutes(2.5);

        private string AddingZeroBeforeIfNeed(int time)
        {
            // Pads single digits, so 7 becomes "07" while 12 stays "12", which keeps every name
            // the same fixed shape.
            if (time < 10)
                return string.Format("0{0}", time);
            return time.ToString();
        }

        public virtual void CreateContent()
        {
            DateTime dt = DateTime.Now;
            // Names resolve only to the second, so a second call within the same second finds the
            // file already there and skips saving.
            string fileName = string.Format("{0}-{1}-{2} {3}_{4}_{5}.{6}", dt.Year, AddingZeroBeforeIfNeed(dt.Month),
                AddingZeroBeforeIfNeed(dt.Day), AddingZeroBeforeIfNeed(dt.Hour),
                AddingZeroBeforeIfNeed(dt.Minute), AddingZeroBeforeIfNeed(dt.Second),
                _document.FileExtension);

            string path = Path.Combine(_document.LocalDirForRTDocuments, fileName);
            _file = new FileInfo(path);
            
            if (!_file.Exists)
            {
                DocumentSave(path);
            }
        }

        protected virtual void DocumentSave(string fileName)//запрос по времени
        {
            DoDocumentSave(fileName, string.Empty, SaveTimeout);
        }

        protected void DoDocumentSave(string fileName, string filter, TimeSpan saveTimeout)
        {
            string serviceId = _document.OperationsService;
            //для Мнемосхемы всегда используем SelbeLia.RT.MnemoServices.MnemoService
            if (_document.DocumentType == EDocType.dtMnemo)
            {                                                               //мнемосхема
                serviceId = "SelbeLia.RT.MnemoServices.MnemoService";
            }

            // An empty service id at this point means the document saves the file itself.
            if (string.IsNullOrEmpty(serviceId))
            {
                _document.Save(fileName, filter);
            }
            else
            {
                DocumentSaveUseRequest(serviceId, fileName, filter, saveTimeout);
            }
        }

        //при использовании разных потоков, необходимо имя файла разделить _

        public string UniqueFileName
        {
            get
            {
                // Prefixes the document's unique name and replaces the space in the timestamp with
                // '_', so every part is joined by underscores.
                return string.Format("{0}_{1}", _document.UniqueName, _file.Name.Replace(" ", "_"));
            }
        }

        private void DocumentSaveUseRequest(string serviceID, string fileName, string filter, TimeSpan saveTimeout)
        {
            IServicesHolder servicesHolder = null;
            string requestId = null;

            try
            {
                // The project object must also implement IServicesHolder, or the cast throws.
                servicesHolder = (IServicesHolder)_document.TreeItem.Project.Project;

                // Отправление Document.StartSaveRequest.
                // Получение Document.StartSaveResponse, содержащее requestId.
                StartSaveResponse response = CheckMessageForError<StartSaveResponse>(Message.GetMessage(
                    servicesHolder.Process(serviceID, new StartSaveRequest(_document.ItemID, _document.Key, filter, fileName, "html5").ToString())));

                DateTime utcStart = DateTime.UtcNow;

                // Цикл
                //     Отправление запроса Document.SaveStateRequest с requestId.
                //     Получение Document.SaveStateResponse
                //     если все объекты из ответа Document.SaveStateResponse обработаны сервером(completed = true), то выход из цикла
                //     Ожидание 200 мс.
                //     если истёк таймаут сохранения, то выход из цикла
                do
                {
                    // requestId is set only here, so if the start request fails the finally block
                    // sends no CloseRequest.
                    requestId = response.RequestID;
                    SaveStateRequest stateRequest = new SaveStateRequest(requestId);

                    SaveStateResponse stateResponse = CheckMessageForError<SaveStateResponse>(Message.GetMessage(
                        servicesHolder.Process(serviceID, stateRequest.ToString())));

                    if (stateResponse.Completed)
                        return;

                    Thread.Sleep(TimeSpan.FromMilliseconds(200));
                }
                while (DateTime.UtcNow - utcStart < saveTimeout);

            }
            finally
            {
                // A started request is closed whether the save completed, timed out or threw.
                if (servicesHolder != null && requestId != null)
                    servicesHolder.Process(serviceID, new CloseRequest(requestId).ToString());
            }
        }

        private static T CheckMessageForError<T>(Message message) where T : Message
        {
            // An ErrorResponse becomes an exception carrying its full text; any other message that
            // is not a T fails with InvalidCastException.
            if (message is ErrorResponse)
                throw new Exception(((ErrorResponse)message).Full);

            return (T)message;
        }

        #region IComparable Members

        public int CompareTo(object obj)
        {
            ContentRequest request = (ContentRequest)obj;
            // Negated so that sorting puts the latest DateAndTime first; the argument must be a
            // ContentRequest or the cast throws.
            return -DateAndTime.CompareTo(request.DateAndTime);
        }

        #endregion
    }
}
