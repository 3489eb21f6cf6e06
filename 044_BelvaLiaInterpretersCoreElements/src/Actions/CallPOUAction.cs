/*
 * Action of type CallPOU holding a task number, a 64-bit POU id, a path, an unsigned type hash, a
 * program id and an FB type string.
 */
namespace BelvaLia.Interpreters.Core.Elements.Actions
{
    public class CallPOUAction : Action
    {
        public override string Type
        {
            get { return "CallPOU"; }
        }

        public int TaskNumber { get; set; }

        public long POUID { get; set; }

        public string Path { get; set; }

        public uint TypeHash { get; set; }

        public string ProgramId { get; set; }

        public string FBType { get; set; }
    }
}
