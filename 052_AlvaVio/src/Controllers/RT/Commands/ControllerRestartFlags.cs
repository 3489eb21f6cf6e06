using System;

namespace Controllers.RT.Commands
{
    /// <summary>
    /// Флаги из описания контроллера 
    /// </summary>
    [Flags]
    public enum ControllerRestartFlags : byte
    {
        // Без флагов
        None = 0x00,
        // Нужно перезагрузить контроллер
        NeedRestartController = 0x01,
        // Запрет на горячую перезагрузку контроллера
        DisableHotRestart = 0x02,
        // Контроллер требует удаления настроек при перезагрузке
        DeleteControllerSettings = 0x04
    }
}
