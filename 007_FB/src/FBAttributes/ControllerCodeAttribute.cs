using System;

namespace FB.FBAttributes
{
    /// <summary>
    /// Код ФБ в контроллере; записывается в реестр при регистрации ФБ (FBsRegistrator).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class ControllerCodeAttribute : Attribute
    {
        private readonly int _code;

        public ControllerCodeAttribute(int code)
        {
            _code = code;
        }

        public int Code
        {
            get { return _code; }
        }
    }
}
