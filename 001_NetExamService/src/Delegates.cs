namespace NetExamService
{
    using ZalteRia.WCF;

    /// <summary>
    /// Представляет делегат обработчика события подключения клиента.
    /// </summary>
    /// <param name="client">Объект хранения информации об учениках.</param>
    public delegate void ClientConnnect(NetExamClient client);

    /// <summary>
    /// Представляет делегат обработчика события запроса клиентом билета.
    /// </summary>
    /// <param name="client">Объект хранения информации об учениках.</param>
    public delegate void ClientGetNewTicket(NetExamClient client);

    /// <summary>
    /// Представляет делегат обработчика события отключения клиента.
    /// </summary>
    /// <param name="client">Объект хранения информации об учениках.</param>
    public delegate void ClinetDisconnect(NetExamClient client);

    /// <summary>
    /// Представляет делегат обработчика события идентификации клиента.
    /// </summary>
    /// <param name="clientInfo">Информация об абитуриенте.</param>
    public delegate void ClientWhoIs(ClientInfo clientInfo);

    /// <summary>
    /// Представляет делегат обработчика события обновления состояния клиента.
    /// </summary>
    /// <param name="client">Объект хранения информации об учениках.</param>
    /// <param name="status">Новый статус.</param>
    public delegate void ClientTestingStatusChanged(NetExamClient client, ClientTestingStatus status);

    /// <summary>
    /// Представляет делегат обработчика события обновления состояния клиента.
    /// </summary>
    /// <param name="client">Объект хранения информации об учениках.</param>
    public delegate void ClientUpdate(NetExamClient client);
}
