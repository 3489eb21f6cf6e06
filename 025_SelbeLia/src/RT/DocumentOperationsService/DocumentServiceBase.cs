/*
 * Generic document service that turns save, print and preview requests into DocumentOperationBase
 * instances and runs them. Requests arrive through the IDocumentOperations interface, through the
 * typed Start methods, or as text messages via IRequestProcessor. Each path builds settings, asks
 * an overridable factory for the operation and hands it to RunOperation. Outside design mode,
 * operations are queued on a DocumentWorker that exists only between StartRTThread and the end of
 * a runtime rollback. Saves started by message are tracked under a generated ID, so later messages
 * can query or close them.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using AlvaVio.Library;
using AlvaVio.Library.Persistence;
using SelbeLia.Hlp;
using SelbeLia.RT.ReportingService.RequestProcessor;
using SelbeLia.Services;
using SelbeLiaLib;
using Attribute = SelbeLiaLib.IAttribute;
using StartSaveResponse = SelbeLia.RT.ReportingService.RequestProcessor.StartSaveResponse;

namespace SelbeLia.RT.DocumentOperationsService
{
    /// <summary>
    /// Класс, который обслуживает поток, выполняющий конкретную операцию
    /// </summary>
    /// <typeparam name="SaveSettingsClass"></typeparam>
    /// <typeparam name="PrintSettingsClass"></typeparam>
    public class DocumentServiceBase<SaveSettingsClass, PrintSettingsClass> :  IDocumentOperations, IDocumentService, IRequestProcessor
        where SaveSettingsClass :DocumentOperationSettings, new()
        where PrintSettingsClass :DocumentOperationSettings, new()
    {
        private readonly IProjectHlp _project;
        private readonly string      _name;
        private readonly bool        _isSTAThread;
        private DocumentWorker       _worker;

        /// <summary>
        /// Maps the IDs returned for message-started saves to their operations; an entry stays
        /// until a CloseRequest removes it.
        /// </summary>
        private Dictionary<string,DocumentOperationBase> _externalRequests = new Dictionary<string, DocumentOperationBase>();

        public DocumentServiceBase( IProjectHlp project, string name, bool isSTAThread )
        {
            _project = project;
            _name    = name;
            _isSTAThread = isSTAThread;
        }

        /// <summary>
        /// The factories and CreateDefaultDocument throw NotSupportedException here; a derived
        /// service overrides the ones it supports, and a Start call for any other kind fails with
        /// that exception.
        /// </summary>
        protected virtual DocumentOperationBase CreatePreviewOperation( IAttributeHlp attribute,
                                                                        DocumentOperationSettings settings, 
                                                                        IMnemoInfoHlp mnemoInfo)
        {
            throw new NotSupportedException();
        }

        protected virtual DocumentOperationBase CreateSaveOperation(IAttributeHlp attribute,
                                                                    DocumentOperationSettings settings)
        {
            throw new NotSupportedException();
        }

        protected virtual DocumentOperationBase CreatePrintOperation( IAttributeHlp attribute, DocumentOperationSettings settings)
        {
            throw new NotSupportedException();
        }

        protected virtual void CreateDefaultDocument(IAttributeHlp attribute, 
                                                    DocumentOperationSettings settings)
        {
            throw new NotSupportedException();
        }

        #region IDocumentOperations Members

        IDocumentOperationResult IDocumentOperations.Open(Attribute pAttribute, string bstrFilter, MnemoInfo pInfo)
        {
            return null;
        }

        IDocumentOperationResult IDocumentOperations.Preview(Attribute pAttribute, string bstrFilter, MnemoInfo pInfo)
        {
            return null;
        }

        IDocumentOperationResult IDocumentOperations.Print(Attribute pAttribute, string bstrFilter,  MnemoInfo pInfo, string bstrOutputFile)
        {
            PrintSettingsClass settings = null;

            // The filter string is XML for the print settings class; unparsable text is traced and
            // the defaults are used instead, so a bad filter never fails the call.
            if ( !string.IsNullOrEmpty( bstrFilter ) )
            {
                try
                {
                    settings = XmlSerializerCache.LoadFromString<PrintSettingsClass>( bstrFilter );
                }
                catch ( Exception ex )
                {
                    TimedTrace.WriteException( false, ex, bstrFilter );
                }
            }

            if (settings == null)
            {
                settings = new PrintSettingsClass();
            }

            // The object state ID from the mnemo info overrides whatever the filter carried.
            if ( pInfo != null )
                settings.ObjectStateId = pInfo.ObjectStateId;
            // The cast back holds because the operation returned by StartPrint is a
            // DocumentOperationBase, which implements IDocumentOperationResult.
            return (IDocumentOperationResult)StartPrint( IAttributeHlp.New(pAttribute), settings );
        }

        void IDocumentOperations.Close(Attribute pAttribute, MnemoInfo pInfo)
        {
            throw new NotSupportedException();
        }

        IDocumentOperationResult IDocumentOperations.Save( Attribute pAttribute,string bstrFilter, MnemoInfo pInfo, string bstrOutputFile )
        {
            SaveSettingsClass settings = null;

            if ( !string.IsNullOrEmpty( bstrFilter ) )
            {
                try
                {
                    settings = XmlSerializerCache.LoadFromString<SaveSettingsClass>( bstrFilter );
                }
                catch ( Exception ex )
                {
                    TimedTrace.WriteException( false, ex, bstrFilter );
                }
            }
            if (settings == null)
            {
                settings = new SaveSettingsClass();
            }

            if ( pInfo != null )
                settings.ObjectStateId = pInfo.ObjectStateId;

            ((IFileExport)settings).Filename = bstrOutputFile;
            // The settings class must implement IFileExport or the cast above throws; the output
            // file and the Button source are set after parsing, so they override the filter.
            settings.Source = OperationSource.Button;
            return (IDocumentOperationResult)StartSave( IAttributeHlp.New(pAttribute), settings );
        }
        #endregion

        public IAsyncResult StartPreview(IAttributeHlp attribute, DocumentOperationSettings settings, IMnemoInfoHlp mnemoInfo)
        {
            var operation = CreatePreviewOperation( attribute, settings, mnemoInfo );
            // The operation is returned as soon as it is queued, so in runtime mode it is usually
            // not yet completed.
            RunOperation( operation );
            return operation;
        }

        public IAsyncResult StartSave(IAttributeHlp attribute, DocumentOperationSettings settings)
        {
            var operation = CreateSaveOperation( attribute, settings );
            RunOperation(operation);
            return operation;
        }

        public IAsyncResult StartPrint(IAttributeHlp attribute, DocumentOperationSettings settings)
        {
            var operation = CreatePrintOperation( attribute, settings);
            RunOperation(operation);
            return operation;
        }

        void IDocumentService.CreateDefaultDocument( IAttributeHlp attribute, DocumentOperationSettings settings )
        {
            CreateDefaultDocument( attribute, settings );
        }

        private void RunOperation(DocumentOperationBase operation)
        {
            // In design mode there is no worker thread, so the operation runs synchronously on a
            // fresh DocumentWorker and is finished before the Start method returns.
            if (_project.DesignMode)
            {
                operation.Execute(new DocumentWorker());
                return;
            }
            // Needs StartRTThread to have run with no completed rollback since, because _worker is
            // null otherwise.
            _worker.AddOperation(operation);
        }

        public void StartRTThread()
        {
            _worker = new DocumentWorker();
            _worker.Init( _name, _isSTAThread );

            // Ties the worker's lifetime to the runtime: it is disposed once the rollback reaches
            // rrsDoneRuntime.
            RTManager.Instance.RollbackRuntime += Instance_RollbackRuntime;
        }

        private void Instance_RollbackRuntime(RTManager sender, ERollbackRuntimeState state)
        {
            if ( state == ERollbackRuntimeState.rrsDoneRuntime )
            {
                // Unsubscribing makes the handler fire once per StartRTThread call.
                RTManager.Instance.RollbackRuntime -= Instance_RollbackRuntime;

                _worker.Dispose();
                _worker = null;
            }
        }

        string IRequestProcessor.Process( IProjectHlp project, string request )
        {
            try
            {
                // Message.GetMessage determines the request type; each known type maps to one
                // handler, and anything else gets an UnknownRequest error response.
                var msg = Message.GetMessage(request);
                Message response;

                if ( msg is StartSaveRequest )
                {
                    response = StartSave( project, (StartSaveRequest)msg );
                }
                else if ( msg is SaveStateRequest )
                {
                    response = SaveState( (SaveStateRequest)msg );
                }
                else if ( msg is CloseRequest )
                {
                    response = CloseReq( (CloseRequest)msg );
                }
                else
                {
                    response = new ErrorResponse( "Не известный тип запроса", ErrorType.UnknownRequest );
                }
                return response.ToString();
            }
            catch ( Exception ex )
            {
                // Any exception, including an unknown tree item in StartSave, is traced and
                // returned as an Exception error response instead of reaching the caller.
                TimedTrace.WriteException(false, ex);
                return new ErrorResponse( ex.Message, ex.ToString(), ErrorType.Exception ).ToString();
            }
        }

        private Message CloseReq( CloseRequest request )
        {
            if ( !_externalRequests.ContainsKey(request.RequestID) )
                return new ErrorResponse("Не известный запрос", ErrorType.UnknownRequestID);
            
            DocumentOperationBase operation = _externalRequests[request.RequestID];
            // The ID is removed before the completion check, so a second close with the same ID
            // gets an UnknownRequestID error.
            _externalRequests.Remove(request.RequestID);

            if (!operation.Completed)
                operation.Terminate();

            // Reports completion, success and error text as they stand after Terminate.
            return new CloseResponse(operation.Completed, operation.Succeed, operation.ErrorString);
        }
        
        private Message SaveState( SaveStateRequest request )
        {
            if ( !_externalRequests.ContainsKey(request.RequestID) )
                return new ErrorResponse( "Не известный запрос", ErrorType.UnknownRequestID );
            DocumentOperationBase operation = _externalRequests[request.RequestID];
           

            // Only the completion flag is returned and the entry stays registered, so the state
            // can be polled repeatedly until a close.
            return new SaveStateResponse( operation.Completed );
        }

        private Message StartSave( IProjectHlp project, StartSaveRequest request )
        {
            // The ID must resolve to a tree item; otherwise the exception below becomes an error
            // response in Process.
            var treeItem = project.ItemByID( request.TreeItemID ) as ITreeItemHlp;
            if ( treeItem == null )
                throw new Exception(string.Format("Не  могу найти объект с ID={0}",request.TreeItemID ));
            // The attribute is looked up by name on that item.
            var attribute = treeItem.Attributes[request.AttributeName];

            SaveSettingsClass settings = null;

            if ( !string.IsNullOrEmpty( request.BstrFilter ) )
            {
                try
                {
                    settings = XmlSerializerCache.LoadFromString<SaveSettingsClass>( request.BstrFilter );
                }
                catch ( Exception ex )
                {
                    TimedTrace.WriteException( false, ex, request.BstrFilter );
                }
            }
            if (settings == null)
            {
                settings = new SaveSettingsClass();
            }

            // InetClient marks message-started saves, while interface saves use Button.
            settings.Source = OperationSource.InetClient;
            ((IFileExport)settings).Filename = request.BstrOutputFile;
            var operation = CreateSaveOperation(attribute, settings);
            RunOperation(operation);

            // A fresh GUID string identifies the save; the client must send it back in SaveState
            // and Close requests.
            string id = System.Guid.NewGuid().ToString();
            _externalRequests[id] = operation;

            return new StartSaveResponse(id);
        }
    }
}
