using SelbeLiaLib;

namespace SelbeLia.Interfaces
{
    /// <summary>
    /// Interface of manager of fault generators of redundancy.<br/>
    /// Add fault generators and categories of fault lists
    /// </summary>
    public interface INetRedundancyFaultManager
    {
        /// <summary>
        /// Categories are taken as params, so a generator may be added with none.
        /// </summary>
        void AddGeneratorWithCategories(IFaultGenerator generator, params object[] categories);
    }
}
