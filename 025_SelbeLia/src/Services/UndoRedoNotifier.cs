/*
 * Maps four exact request strings to the project's begin/end undo and redo events. Any other
 * request, including null, fires nothing, and the reply is always an empty string.
 */
using SelbeLia.Hlp;

namespace SelbeLia.Services
{
    class UndoRedoNotifier : IRequestProcessor
    {
        public string Process(IProjectHlp project, string request)
        {
            if (Equals(request, "BEGIN_UNDO"))
            {
                project.FireBeginUndo();
            }
            else if (Equals(request, "END_UNDO"))
            {
                project.FireEndUndo();
            }
            else if (Equals(request, "BEGIN_REDO"))
            {
                project.FireBeginRedo();
            }
            else if (Equals(request, "END_REDO"))
            {
                project.FireEndRedo();
            }

            return string.Empty;
        }
    }
}
