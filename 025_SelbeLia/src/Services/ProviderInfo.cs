using System;

namespace SelbeLia.Services
{
    /// <summary>
    /// A database provider (a DB connector of the project) chosen for some stored data: its ID in
    /// the system tree and its full name.
    /// </summary>
    [Serializable]
    public class ProviderInfo
    {
        public int ID { get; set; }

        public string FullName { get; set; }

        /// <summary>
        /// The provider used when none is chosen (the computer's own local database).
        /// </summary>
        public bool IsDefault { get; set; }

        public override string ToString()
        {
            return FullName;
        }
    }
}
