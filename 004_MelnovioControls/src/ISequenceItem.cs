/*
 * Contract for a sequence item that exposes OK and cancel commands and raises CloseHandler when it
 * closes.
 */
using System.Windows.Input;

namespace Melnovio.Controls
{
    public delegate void SequenceItemCloseEvetnHandler(object sender, SequenceItemCloseEvetnArgs e);
    public interface ISequenceItem

    {
        event SequenceItemCloseEvetnHandler CloseHandler;

        ICommand SequenceItemCancelCommand { get; }
        ICommand SequenceItemOkCommand { get; }
    }
}
