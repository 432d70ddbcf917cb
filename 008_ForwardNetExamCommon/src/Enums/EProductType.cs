namespace Forward.NetExam.Common.Enums {
    /// <summary>
    /// Типы компонентов.
    /// </summary>
    public enum EProductType {
        /// <summary>
        /// Нет продукта.
        /// </summary>
        None = -1,
        /// <summary>
        /// Продукт тестирования А1
        /// </summary>
        AI = 0,
        /// <summary>
        /// Продукт тестирования АIII
        /// </summary>
        AIII = 1,
        /// <summary>
        /// Тестирование категорий ВСДЕF(ранее С1).
        /// </summary>
        TractorBCDEF = 2
    }
}
