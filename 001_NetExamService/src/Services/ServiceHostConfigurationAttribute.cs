using System;

namespace NetExamService.Services
{
    /// <summary>
    /// Представляет атрибут с параметрами инициализации для хоста сервиса.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    internal class ServiceHostConfigurationAttribute : Attribute
    {
        /// <summary>
        /// Предоставляет имя сервиса.
        /// </summary>
        public string? ServiceName { get; set; }

        /// <summary>
        /// Представляет тип объекта контракта сервиса.
        /// </summary>
        public Type? ServiceType { get; set; }

        /// <summary>
        /// Представляет, метод сервиса занимает продолжительное время выполнения.
        /// </summary>
        public bool IsLongRunning { get; set; }
    }
}
