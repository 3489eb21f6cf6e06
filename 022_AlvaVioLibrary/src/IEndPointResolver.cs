namespace AlvaVio.Library
{
    /// <summary>
    /// Разрешает адрес сервера зная его адрес адаптера
    /// </summary>
    public interface IEndPointResolver
    {
        /// <summary>
        /// Возвращает адрес и порт точки, которая соответствует requestEndPoint
        /// </summary>
        /// <param name="requestEndPoint"></param>
        /// <returns></returns>
        string GetCurrentEndPoint(string requestEndPoint);

        /// <summary>
        /// Регистрация соответсвия сервера с сервером приложений
        /// </summary>
        void Register(ServerEntry entry);
    }
}
