using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Rights
{
    /// <summary>
    /// User account
    /// </summary>
    public class Operator
    {
        /// <summary>
        /// Login
        /// </summary>
        public string Login;

        /// <summary>
        /// Rights
        /// </summary>
        public List<Right> Rights { get; set; }

        /// <summary>
        /// User account constructor
        /// </summary>
        /// <param name="login"></param>
        public Operator(string login)
        {
            // Rights is not set here and stays null until a caller assigns it.
            this.Login = login;
        }
    }
}
