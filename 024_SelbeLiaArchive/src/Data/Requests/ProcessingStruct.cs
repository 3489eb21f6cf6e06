/*
 * Pairs a processing delegate with the argument array meant for it, so both travel as one value.
 */
using System;

namespace SelbeLia.Archive.Data.Requests
{
    public struct ProcessingStruct
    {
        public ProcessingDelegate ProcessingDelegate;
        public Object[] Args;

        public ProcessingStruct(ProcessingDelegate delegat, Object[] args)
        {
            ProcessingDelegate = delegat;
            Args = args;
        }
    }
}
