namespace Controllers.Properties
{
    /// <summary>
    /// Идентификаторы свойств узла в категории CatID.System.
    /// Номер не задан в дереве: взят первый свободный (0).
    /// </summary>
    public static class SystemController
    {
        /// <summary>
        /// Период опроса узла, мс (по умолчанию 1000).
        /// </summary>
        public const int ReadTimeout = 0;
    }
}
