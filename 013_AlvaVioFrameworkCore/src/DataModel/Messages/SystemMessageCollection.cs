using System.Collections.ObjectModel;

namespace AlvaVio.Framework.Core.DataModel.Messages
{
    /// <summary>
    /// Системные сообщения среды (окно диагностики)
    /// </summary>
    public class SystemMessageCollection : ObservableCollection<SystemMessage>
    {
    }
}
