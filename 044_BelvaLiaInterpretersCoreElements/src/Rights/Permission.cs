/*
 * Turns a list of data-model rights into a lookup by right name. It copies the WriteLog, Enable,
 * Disable and Confirmation flags into this namespace's Right objects.
 */
using SelbeLia.View.Model.DataModel;
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Rights
{
    /// <summary>
    /// User rights
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// Rights of a user
        /// </summary>
        public Dictionary<string, Right> Rights { get; set; }

        /// <summary>
        /// User rights class constructor
        /// </summary>
        /// <param name="rights">Rights</param>
        public Permission(List<SelbeLia.View.Model.DataModel.Right> rights)
        {
            Rights = new Dictionary<string, Right>();
            // Assigning by indexer means a repeated name keeps the flags of its last entry. A null
            // list throws when the loop starts.
            foreach (SelbeLia.View.Model.DataModel.Right right in rights)
            {
                this.Rights[right.Name] = new Right();
                this.Rights[right.Name].WriteLog = right.WriteLog;
                this.Rights[right.Name].Enable = right.Enable;
                this.Rights[right.Name].Disable = right.Disable;
                this.Rights[right.Name].Confirmation = right.Confirmation;
            }
        }

        /// <summary>
        /// Leaves Rights null until a caller assigns it.
        /// </summary>
        public Permission()
        {

        }
    }
}
