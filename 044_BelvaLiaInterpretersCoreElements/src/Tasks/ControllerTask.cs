/*
 * Holds the data for one task: name, interval, task type, generated JS text, function block
 * metadata and output parameter paths. Both lists start empty.
 */
using System.Collections.Generic;

namespace BelvaLia.Interpreters.Core.Elements.Tasks
{
    public class ControllerTask
    {
        public string GeneratedJS { get; set; }

        public string Name { get; set; }

        public IList<FunctionBlockMetadata> Metadata { get; set; }

        public int Interval { get; set; }

        public TaskType TaskType { get; set; }

        public IList<string> FBOutParamsPaths { get;set;}

        public ControllerTask()
        {
            this.Metadata = new List<FunctionBlockMetadata>();
            FBOutParamsPaths = new List<string>();
        }
    }
}
