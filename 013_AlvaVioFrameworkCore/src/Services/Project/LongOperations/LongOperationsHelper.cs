/*
 * Extension methods that let callers start nested progress reporting without checking for nulls.
 * The StartNested methods fall back to a LongOperationStub when there is no operation to nest
 * under, so the result can always be ticked and disposed. The IUIService variants first find the
 * current operation as the top of the service's long-operation stack. AsInterface exposes the
 * explicit ILongOperationInfo members of LongOperationInfo.
 */
using System.Collections.Generic;

namespace AlvaVio.Framework.Core.Services.Project.LongOperations
{
    /// <summary>
    /// Реализует хелпер работы с долгими операциями.
    /// </summary>
    public static class LongOperationsHelper
    {
        /// <summary>
        /// A plain upcast, needed because ReportProgress, StartStop and Stack are implemented
        /// explicitly and cannot be called on a LongOperationInfo variable directly. Null returns
        /// null.
        /// </summary>
        public static ILongOperationInfo AsInterface(this LongOperationInfo loInfo)
        {
            return loInfo;
        }
        
        /// <summary>
        /// A stub is returned when longOperation is null or when its own start returns null. A
        /// zero-step LongOperation already returns a stub itself.
        /// </summary>
        public static ILongOperation StartNestedOrStub( this ILongOperation longOperation, 
                                                        int maxCount,
                                                        bool blockFutherNameDetalization = false)
        {
            return longOperation?.StartNestedLongOperation(maxCount, blockFutherNameDetalization) 
                    ?? LongOperationStub.Create();
        }
        public static ILongOperation StartNestedOrStub( this ILongOperation longOperation, 
                                                        string name, int maxCount,
                                                        bool blockFutherNameDetalization = false)
        {
            return longOperation?.StartNestedLongOperation(name, maxCount, blockFutherNameDetalization)
                    ?? LongOperationStub.Create();
        }
        public static ILongOperation StartNestedOrStub( this ILongOperation longOperation, 
                                                        int maxCount, string nameDetalization,
                                                        bool blockFutherNameDetalization = false)
        {
            return longOperation?.StartNestedLongOperation(maxCount, nameDetalization, blockFutherNameDetalization)
                    ?? LongOperationStub.Create();
        }

        /// <summary>
        /// Nests under whatever operation is innermost at call time, so the result depends on
        /// operations being disposed in reverse order of creation.
        /// </summary>
        public static ILongOperation StartNestedLongOperationOrStub(this IUIService uiService, 
                                                                    int maxCount, bool blockFutherNameDetalization = false)
        {
            var longOperation = uiService.GetCurrentLongOperation();
            return longOperation?.StartNestedLongOperation(maxCount, blockFutherNameDetalization) 
                    ?? LongOperationStub.Create();
        }
        public static ILongOperation StartNestedLongOperationOrStub(this IUIService uiService, 
                                                                    string name, int maxCount,
                                                                    bool blockFutherNameDetalization = false)
        {
            var longOperation = uiService.GetCurrentLongOperation();
            return longOperation?.StartNestedLongOperation(name, maxCount, blockFutherNameDetalization)
                    ?? LongOperationStub.Create();
        }
        public static ILongOperation StartNestedLongOperationOrStub(this IUIService uiService, 
                                                                    int maxCount, string nameDetalization,
                                                                    bool blockFutherNameDetalization = false)
        {
            var longOperation = uiService.GetCurrentLongOperation();
            return longOperation?.StartNestedLongOperation(maxCount, nameDetalization, blockFutherNameDetalization)
                    ?? LongOperationStub.Create();
        }
        /// <summary>
        /// Returns null, not a stub, when the service or its info is missing or the stack is empty.
        /// The top entry is the most recently constructed operation not yet popped.
        /// </summary>
        public static ILongOperation GetCurrentLongOperation(this IUIService uiService)
        {
            var stack = uiService?.CurrentLongOperationInfo?.AsInterface().Stack;
            if (stack == null) { return null; }
            if (stack.Count == 0) { return null; }
            var result = stack.Peek();
            return result;
        }
    }
}
