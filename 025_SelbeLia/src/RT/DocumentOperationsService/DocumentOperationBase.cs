/*
 * Represents one document operation and its completion state, exposed both as IAsyncResult and
 * IDocumentOperationResult. A service creates it, a DocumentWorker calls the overridable Execute,
 * and the operation ends through SetCompleted, which reports any error and raises OnComplete, or
 * through OnTerminate. Callers poll IsCompleted or Completed, or block in WaitForCompleted, then
 * read the outcome from Succeed and ErrorString. Reset prepares a retry by using up one of
 * RetryRemained and clearing the error.
 */
using System;
using System.Threading;
using SelbeLia.Hlp;
using SelbeLiaLib;

namespace SelbeLia.RT.DocumentOperationsService
{
    /// <summary>
    /// Класс, отвечающий за выполнение конкретной операции 
    /// с документом
    /// </summary>
    public class DocumentOperationBase : IDocumentOperationResult, IAsyncResult
    {
        protected readonly IAttributeHlp _attribute;
        protected readonly string        _description;
        protected readonly string        _fileName;
        protected readonly ITreeItemHlp  _treeItem;

        /// <summary>
        /// Событие, оповещающее о завершении данной операции
        /// </summary>
        public event EventHandler OnComplete;

        /// <summary>
        /// Флаг, указыващий на завершения задачи
        /// </summary>
        protected bool _completed;

        protected DocumentOperationSettings _settings;

        public bool Succeed
        {
            get;
            protected set;
        }

        public int RetryRemained
        {
            get;
            set;
        }

        /// <summary>
        /// AsyncResult - передает здесь сообщение об ошибке
        /// </summary>
        protected string _error = "";

        public DocumentOperationBase( IAttributeHlp attribute, DocumentOperationSettings settings )
        {
            _fileName        = attribute.DocFile;
            _attribute       = attribute;
            _treeItem        = _attribute.TreeItem;
            // Label used in ToString and error reports: tree item display name, a dot, then
            // attribute display name, e.g. "Pump1.Report".
            _description     = _treeItem.DisplayName + "." + _attribute.DisplayName;
            _settings        = settings;
            Init();
        }

        void Init()
        {
            // Each operation starts with three retries, and every Reset uses one up.
            RetryRemained = 3;
        }

        #region IDocumentOperationResult Members

        public object AsyncState
        {
            get
            {
                // The pending error text serves as the async state and stays empty until an error
                // is recorded.
                return _error;
            }
        }

        public System.Threading.WaitHandle AsyncWaitHandle
        {
            get { throw new NotSupportedException(); }
        }

        public bool CompletedSynchronously
        {
            get
            {
                return false;
            }
        }

        public bool IsCompleted
        {
            get
            {
                return _completed;
            }
        }

        #endregion

        public void Reset()
        {
            RetryRemained--;
            _error = "";
        }

        public void SetCompleted()
        {
            _completed = true;
            // Errors go to the project's error tracer before listeners are notified, so they are
            // logged even when nobody subscribed.
            if ( !string.IsNullOrEmpty( _error ) )
            {
                RTManager.Instance.Project.ErrorTracer.ReportError( ToString() + " : " + ErrorString );
            }

            // Copying the delegate to a local keeps an unsubscribe on another thread from nulling
            // it between the check and the call.
            var onComplete = OnComplete;
            if ( onComplete != null )
            {
                try
                {
                    onComplete( this, new DocumentOperationEventArgs( this.ErrorString, Succeed ) );
                }
                catch ( Exception ex )
                {
                    // A failing handler is traced but not rethrown, so the operation stays
                    // completed.
                    AlvaVio.Library.TimedTrace.WriteException( false, ex, ToString() );
                }
            }
        }

        public void OnTerminate()
        {
            // Marks the operation completed with an error, but does not report it or raise
            // OnComplete.
            _error = "Выполнение задачи прервано";
            _completed = true;
        }

        public virtual void Execute(DocumentWorker worker)
        {
            
        }

        public override string ToString()
        {
            // After one Reset this gives e.g. "2 : Pump1.Report(report.xls)".
            return RetryRemained + " : " + _description + "(" + _fileName + ")";
        }

        #region IDocumentOperationResult Members

        public bool Completed
        {
            get 
            { 
                return _completed; 
            }
        }

        public string ErrorString
        {
            get
            {
                // Only one trailing newline is stripped, and the trimmed text is stored back, so
                // "a\n\n" reads as "a\n" the first time and "a" the next.
                if ( _error.EndsWith( "\n" ) )
                    _error = _error.Remove( _error.Length - 1 );
                 
                return _error; 
            }
        }

        public void Terminate()
        { 
        }

        public bool WaitForCompleted(int lTimeout)
        {
            TimeSpan timeToWait = TimeSpan.FromSeconds(lTimeout);
            DateTime startTime = DateTime.UtcNow;

            // Polls every 100 ms for up to lTimeout seconds while pumping DDE messages on the
            // calling thread; with 5 it loops about 50 times, and it returns false if the
            // operation is still running at the deadline.
            while (!_completed && DateTime.UtcNow - startTime < timeToWait)
            {
                SelbeLiaHlp.Instance.DispatchDDEMessages();
                Thread.Sleep(100);
            }

            return _completed;
        }

        #endregion
    }
}
