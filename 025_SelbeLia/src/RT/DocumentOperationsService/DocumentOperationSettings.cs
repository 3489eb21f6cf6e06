namespace SelbeLia.RT.DocumentOperationsService
{
    /// <summary>
    /// Settings of one preview, save or print operation; the services derive their own save and
    /// print settings from it and read them back from the request filter (XML).
    /// </summary>
    public class DocumentOperationSettings
    {
        public int ObjectStateId { get; set; }

        public OperationSource Source { get; set; }
    }
}
