using System.Collections.Generic;
using TranslatorST.Metadata;

namespace SelbeLia.View.Model.DataModel
{
    /// <summary>
    /// Разрешение: набор прав.
    /// </summary>
    public class Permission : BaseIDElement
    {
        public List<Right> Rights = new List<Right>();

        public Permission(UID parent, string name)
            : base(parent)
        {
            Name = name;
        }

        public Permission()
        {
        }
    }

    /// <summary>
    /// Право разрешения.
    /// </summary>
    public class Right : BaseIDElement
    {
        /// <summary>Журналировать действие</summary>
        public bool WriteLog;

        /// <summary>Доступно</summary>
        public bool Enable;

        /// <summary>Недоступно</summary>
        public bool Disable;

        /// <summary>Подтверждение</summary>
        public bool Confirmation;

        public Right(UID parent, string name)
            : base(parent)
        {
            Name = name;
        }

        public Right()
        {
        }
    }

    /// <summary>
    /// Группа пользователей.
    /// </summary>
    public class Group : BaseIDElement
    {
        public string GroupName;

        public List<string> Users = new List<string>();

        public Group(UID id, UID parent)
            : base(parent)
        {
            ID = id;
        }

        public Group()
        {
        }
    }

    /// <summary>
    /// Учетная запись пользователя.
    /// </summary>
    public class Operator : BaseIDElement
    {
        public string Login;

        public string Password;

        public int SessionTime;

        public string StartMnemoscheme;

        public Operator(UID id, UID parent, string password)
            : base(parent)
        {
            ID = id;
            Password = password;
        }

        public Operator()
        {
        }
    }
}
