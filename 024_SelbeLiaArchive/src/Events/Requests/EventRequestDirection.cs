namespace SelbeLia.Archive.Events.Requests

{

    /// <summary>
    /// Направление выборки из архива
    /// </summary>
    public enum EventRequestDirection

    {

        /// <summary>
        /// С начала
        /// </summary>
        С_начала,



        /// <summary>
        /// С конца
        /// </summary>
        С_конца,



        /// <summary>
        /// С начала и конца
        /// </summary>
        С_начала_и_конца

    }

}
