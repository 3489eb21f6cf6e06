// Временная замена класса CommonSettings из 013_AlvaVioFrameworkCore/src/Common/CommonProperties.cs, пока проект 013
// (AlvaVio.Framework.Core) не собирает этот файл (ему нужны TypesManager, StoreType, SystemServices): только настройка
// GenerateNewHMI, которую читает Html5CodeGenerator, с тем же значением по умолчанию. Когда CommonProperties.cs войдет
// в сборку 013, этот файл удаляется.
namespace AlvaVio.Framework.Core.Common
{
    public class CommonSettings
    {
        #region GenerateNewHMI
        private static bool _generateNewHMI = false;
        public static bool GenerateNewHMI
        {
            get { return _generateNewHMI; }
            set { _generateNewHMI = value; }
        }
        #endregion
    }
}
