/*
 * Contract that reports IsThreaded, runs an Action through ExecuteSafe and returns a threaded
 * control object.
 */
using System;

namespace AlvaVio.Library
{
    public interface IThreadObjFactory
    {
        bool IsThreaded { get; }
        void ExecuteSafe(Action method);
        object GetThreadedControl();
    }
}
