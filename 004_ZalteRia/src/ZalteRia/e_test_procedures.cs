namespace ZalteRia
{
    /// <summary>
    /// Процедура, из которой вызывается событие
    /// </summary>
    public enum e_test_procedures
    {
        /// <summary>
        /// обучение по ПО презентации
        /// </summary>
        p_old,

        /// <summary>
        /// обучение по ФТО презентации
        /// </summary>
        p_new,

        /// <summary>
        /// дополнительное обучение
        /// </summary>
        p_dopog,

        /// <summary>
        /// обучение по темам
        /// </summary>
        p_themes,

        /// <summary>
        /// обучение по выборочным вопросам и билетам
        /// </summary>
        p_custom,

        /// <summary>
        /// аттестация по внутренним вопросам по ПО презентации
        /// </summary>
        p_internal_exam_old,

        /// <summary>
        /// аттестация по внутренним вопросам по ФТО презентации
        /// </summary>
        p_internal_exam_new
    }
}
