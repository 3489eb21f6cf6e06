using System;
using System.Collections.Generic;
using System.Threading;
using AlvaVio.Library;

namespace SelbeLia.RT.DocumentOperationsService
{
    /// <summary>
    /// Поток, выполняющий операции службы документов по очереди. Созданный без Init воркер
    /// только передаётся операции, выполняемой сразу (режим разработки).
    /// </summary>
    public class DocumentWorker : IDisposable
    {
        private readonly Queue<DocumentOperationBase> _operations = new Queue<DocumentOperationBase>();
        private readonly AutoResetEvent _added = new AutoResetEvent(false);
        private Thread _thread;
        private volatile bool _stopping;

        public void Init(string name, bool isSTAThread)
        {
            _thread = new Thread(Run) { Name = name, IsBackground = true };
            if (isSTAThread)
                _thread.SetApartmentState(ApartmentState.STA);
            _thread.Start();
        }

        public void AddOperation(DocumentOperationBase operation)
        {
            lock (_operations)
                _operations.Enqueue(operation);
            _added.Set();
        }

        private void Run()
        {
            while (!_stopping)
            {
                DocumentOperationBase operation = null;
                lock (_operations)
                {
                    if (_operations.Count > 0)
                        operation = _operations.Dequeue();
                }
                if (operation == null)
                {
                    _added.WaitOne(1000);
                    continue;
                }
                try
                {
                    operation.Execute(this);
                }
                catch (Exception ex)
                {
                    TimedTrace.WriteException(false, ex, operation.ToString());
                }
            }
            // Operations left in the queue are marked as terminated.
            lock (_operations)
            {
                while (_operations.Count > 0)
                    _operations.Dequeue().OnTerminate();
            }
        }

        public void Dispose()
        {
            _stopping = true;
            _added.Set();
            if (_thread != null && _thread != Thread.CurrentThread)
                _thread.Join(5000);
            _thread = null;
        }
    }
}
