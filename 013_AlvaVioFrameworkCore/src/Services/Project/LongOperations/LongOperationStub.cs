/*
 * Implements ILongOperation with no effect, for code paths with no real operation to report to.
 * Ticks and text are ignored, Dispose only calls the base class, and every nested start returns
 * another fresh stub, so callers can use one calling pattern either way.
 */
using AlvaVio.Library.Gui;
using System;

namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    public class LongOperationStub : CursorChanger, ILongOperation
    {
        private string m_Name;
        public string Name
        {
            get
            {
                return m_Name;
            }
        }
        public bool m_IsNameDetalizationBlocked { get; set; }

        private LongOperationStub(string name)
            : base(false)
        {
            this.m_Name = name;
        }

        /// <summary>
        /// Each call makes a new instance with an empty name. It is never pushed onto an info's
        /// stack, so GetCurrentLongOperation cannot return it.
        /// </summary>
        public static ILongOperation Create()
        {
            return new LongOperationStub(String.Empty);
        }

        public void Dispose()
        {
            base.Dispose();
        }

        public void SetName(string newName)
        {
            m_Name = newName;
        }

        public ILongOperation StartNestedLongOperation(int maxCount, bool blockFurtherNameDetalization = false)
        {
            return LongOperationStub.Create();
        }
        public ILongOperation StartNestedLongOperation(string name, int maxCount, bool blockFurtherNameDetalization = false)
        {
            return LongOperationStub.Create();
        }
        public ILongOperation StartNestedLongOperation(int maxCount, string nameDetalization, bool blockFurtherNameDetalization = false)
        {
            return LongOperationStub.Create();
        }

        public void Tick(int count = 1, bool doNotReport = false){ }


        public void DisplayText(string displayText) { }
        public void Tick(string displayText) { }
    }
}
