using TranslatorST;
using TranslatorST.CodeGenerator;

namespace STtoLua
{
    /// <summary>
    /// Настройки для конвертера ST кода в Lua
    /// </summary>
    public class LuaWithDoubleSettings : LuaSettings
    {
        /// <inheritdoc />
        public new static ITranslationSettings GetTranslationSettings
        {
            get
            {
                // This returns the base LuaSettings instance, not a LuaWithDoubleSettings object.
                return TranslationSettings;                
            }
        }


    }
}
