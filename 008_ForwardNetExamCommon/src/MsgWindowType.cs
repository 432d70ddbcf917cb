namespace Forward.NetExam.Common {
    /// <summary>
    /// Типы окна сообщения.
    /// </summary>
    public enum MsgWindowType {
        /// <summary>
        /// Простое информационное сообщение.
        /// </summary>
        Informaton,
        /// <summary>
        /// Окно с подтверждением.
        /// </summary>
        Question,
        /// <summary>
        /// Окно с индикатором.
        /// </summary>
        Progress
    }
}
