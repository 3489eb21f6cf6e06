/*
 * Describes a function block by name and hash code, with a VarMetadata list that starts empty.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Tasks
{
    public class FunctionBlockMetadata
    {
        public string Name { get; set; }

        public int HashCode { get; set; }

        public IList<PropertyMetadata> VarMetadata = new List<PropertyMetadata>();

        public FunctionBlockMetadata()
        {

        }
    }
}
