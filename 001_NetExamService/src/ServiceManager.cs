using Forward.NetExam.Common;
using Forward.Toolkit.Extensions;
using NetExamService.Properties;
using NetExamService.Services;
using NetExamService.Services.NetExam;
using ZalteRia;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Security;

namespace NetExamService
{
    /// <summary>
    /// Представляет, менеджер WCF сервисов приложения.
    /// </summary>
    public static class ServiceManager
    {
        #region Поля

        // Типа классов-узлов, предоставляющих WCF сервисы
        private static readonly Type[] _hostTypes;

        // Хосты WCF сервисов
        private static readonly List<ServiceHost> _hosts;

        #endregion

        #region Свойства

        /// <summary>
        /// Возвращает, значение, указывающее, что программа выполняется под Windows XP.
        /// </summary>
        private static bool IsWindowsXP { get { return Environment.OSVersion.Version < new Version(6, 0); } }

        #endregion

        #region Конструктор

        /// <summary>
        /// Инициализирует ресурсы, необходимые для создания объектов статического класса <see cref="ServiceManager"/>.
        /// </summary>
        static ServiceManager()
        {
            // Инициализация типов классов-узлов
            _hostTypes = new Type[] { typeof(NetExamServiceHost) };
            // Инициализация списка хостов
            _hosts = new List<ServiceHost>();

            // Привязка обработчика закрытия приложения
            AppDomain.CurrentDomain.ProcessExit
                += CurrentDomain_ProcessExit;
        }

        /// <summary>
        /// Hosts are closed on process exit even when StopServices is never called explicitly.
        /// </summary>
        private static void CurrentDomain_ProcessExit(object? sender, EventArgs e)
            => StopServices();

        #endregion

        #region Методы

        /// <summary>
        /// Создает узел WCF сервиса.
        /// </summary>
        /// <param name="type">Тип узла WCF сервиса.</param>
        /// <param name="hostString">Предоставляет строку адреса, к которой привязывается сервис.</param>
        /// <returns>Созданный экземпляр <see cref="ServiceHost"/> соответствующий указанному типу по его параметрам.</returns>
        private static ServiceHost CreateServiceHostObject(Type type, string hostString)
        {
            // Формирует аргументы для создания экземпляра узла 
            var args = GetServiceArguments(type, hostString);
            // A public static Create method on the host type is preferred over the public
            // parameterless constructor. NetExamServiceHost supplies such a factory.
            ServiceHost host;
            try
            {
                // Получает метод-фабрику для создания сервиса, если он есть.
                var method = type.GetMethod("Create", BindingFlags.Public | BindingFlags.Static);
                // В случае, если узла создает сервис через метод-фабрику.
                host = (ServiceHost?)(method == null
                    ? Activator.CreateInstance(type)
                    : method.Invoke(null, null))!;
            }
            // В случае, если метод-фабрика не определен или объявлен закрытым.
            catch (MissingMemberException)
            {
                // Инициализирует сервис узла стандартным конструктом.
                host = (ServiceHost?)Activator.CreateInstance(type)!;
            }

            // Получает ссылку на тип контракта сервиса
            var contractType = (Type)args[1];
            // В случае, если полученный тип не является интерфейсом.
            if (!contractType.IsInterface)
            {
                // Ищет интерфейс с атрибутом ServiceContract.
                contractType = contractType.GetInterfaces()
                    .FirstOrDefault(x => x.GetCustomAttributes<ServiceContractAttribute>().Any())!;
            }

            // Создает объект Uri для адреса узла сервиса
            var uri = new Uri((string)args[0]);
            // В случае, если адрес указывает на локальную машину.
            if (uri.IsLoopback)
                // Обновляет адрес, исключающий привязку к адресу localhost
                uri = new UriBuilder(uri) { Host = Environment.MachineName }.Uri;

            // Отображает адрес в консоли
            Trace.TraceWarning("WCF channel: " + uri);
            // Инициализирует сертификат безопасности 
            X509Certificate2 certif;
            // Windows versions below 6.0 load the embedded certificate with an empty password into
            // the machine key set. Later versions use the default key storage.
            if (IsWindowsXP)
                certif = new X509Certificate2(Resources.cert, "", X509KeyStorageFlags.MachineKeySet);
            else
                certif = new X509Certificate2(Resources.cert);
            // Устанавливает сертификат безопасности
            host.Credentials.ServiceCertificate.Certificate = certif;
            // Устанавливает параметры сертификата клиента для идентификаци
            host.Credentials.ClientCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.None;
            host.Credentials.ClientCertificate.Authentication.RevocationMode = X509RevocationMode.NoCheck;
            // Добавляет конечные точки взаимодействия для сервиса
            host.AddServiceEndpoint(contractType, SrvParams.SrvBinding, uri);
            // Возвращает созданный узел
            return host;
        }

        /// <summary>
        /// Получает массив значений аргументов для инициализации узла WCF сервиса.
        /// </summary>
        /// <param name="type">Тип узла для получения конфигурации.</param>
        /// <param name="hostString">Предоставляет строку адреса для узла сервиса.</param>
        /// <returns>Массив, содержащий значения аргументов для узла WCF сервиса.</returns>
        private static object[] GetServiceArguments(Type type, string hostString)
        {
            // Получает конфигурацию сервиса
            var attributes = type.GetCustomAttributes<ServiceHostConfigurationAttribute>().FirstOrDefault()
                ?? new ServiceHostConfigurationAttribute();
            // В случае если не определено имя в конфигурации.
            if (string.IsNullOrWhiteSpace(attributes.ServiceName))
                attributes.ServiceName = GetDefaultServiceName(type);
            // В случае, если не определен тип интерфейса в конфигурации.
            if (attributes.ServiceType == null)
                attributes.ServiceType = GetServiceType(type);
            // В случае, если сроки заканчивается не символом слэш.
            if (!hostString.EndsWith("/"))
                hostString += "/";
            // Возвращает массив аргументов полученных из определения класса и его конфигурации
            return new object[] { hostString + attributes.ServiceName, attributes.ServiceType, attributes.IsLongRunning };
        }

        /// <summary>
        /// Получает имя сервис узла по умолчанию, взходя из указанного типа. 
        /// Имя получается из поля <see cref="Type.FullName"/> и замены символов '.' (точка) на '/' (слэш).
        /// </summary>
        /// <param name="type">Тип для получения имени.</param>
        /// <returns>Имя сервиса в текстовом формате.</returns>
        private static string GetDefaultServiceName(Type type)
            => type.FullName!.Replace('.', '/').ReplaceAll(new char[] { '<', '>', '`' }, '_');

        /// <summary>
        /// Получает тип контракта интерфейса сервиса, анализируя объявление типа хоста сервиса.
        /// </summary>
        /// <param name="type">Тип хоста сервиса для получения типа интерфейса.</param>
        /// <returns>Тип интерфейса сервиса.</returns>
        private static Type GetServiceType(Type type)
            => type.BaseType!.GetGenericArguments().FirstOrDefault()!;

        /// <summary>
        /// Исправляет параметры взаимодействия WCF
        /// </summary>
        /// <param name="host">Узел сервиса.</param>
        private static void FixServiceParameters(ServiceHost host)
        {
            // A throttling behaviour already on the description is reused rather than duplicated,
            // so exactly one set of limits applies.
            var throttling = host.Description.Behaviors.Find<ServiceThrottlingBehavior>();
            if (throttling == null)
            {
                throttling = new ServiceThrottlingBehavior();
                host.Description.Behaviors.Add(throttling);
            }

            // StartServices calls this before host.Open, because the description is read when the
            // host opens.
            throttling.MaxConcurrentCalls = 600;
            throttling.MaxConcurrentInstances = 300;
            // With per-session instancing each session holds one instance, so at most 180
            // instances are live even though 300 are allowed.
            throttling.MaxConcurrentSessions = 180;
        }

        /// <summary>
        /// Инициализирует хосты сервисов и запускает их прослушивание по клиентских запросов.
        /// </summary>
        /// <param name="hostRootAddress">
        /// Базовый адрес хостов сервисов, включающих схему доступа, имя сетевого узла и префикс,
        /// но без указания конкретного порта и имени сервиса.
        /// Например "http://localhost/Service/".
        /// </param>
        /// <exception cref="AddressAccessDeniedException">Ошибка открытия.</exception>
        /// <exception cref="AddressAlreadyInUseException">Ошибка открытия.</exception>
        /// <exception cref="FaultException">Ошибка открытия.</exception>
        /// <exception cref="InvalidOperationException">Ошибка открытия.</exception>
        /// <exception cref="CommunicationObjectFaultedException">Ошибка открытия.</exception>
        /// <exception cref="MissingMethodException">Отсуствует подходящий конструктор.</exception> 
        public static void StartServices(string hostRootAddress)
        {
            // Полчает токен синхронизации, для потокобезопасной работы.
            lock (_hosts)
            {
                // В случае, если хосты активны.
                if (_hosts.Any())
                    // Выполняет аварийную остановку сервисов.
                    StopServices();
                // Создает хосты для каждого типа хоста
                foreach (var type in _hostTypes)
                {
                    // Создает объект хоста
                    var host = CreateServiceHostObject(type, hostRootAddress);
                    // Применяет определенные параметры взаимодействия WCF.
                    FixServiceParameters(host);
                    // A host that fails to open is never added to _hosts, so IsOpen and
                    // StopServices see only opened hosts. Hosts opened earlier in this loop stay
                    // open.
                    try
                    {
                        // Открывает хоста на прослушивание.
                        host.Open();
                    }
                    // В случае, если порты заняты.
                    catch (AddressAlreadyInUseException)
                    {
                        // Port conflicts reach the caller without being logged here.
                        throw;
                    }
                    // При возникновении прочей ошибки.
                    catch (Exception ex)
                    {
                        // Other failures are logged with the host type name before being rethrown.
                        NLoggerWrapper.Error($"Service {type.Name} failed to start.", ex);
                        throw ex;
                    }
                    // Добавляет хост в список хостов.
                    _hosts.Add(host);
                }
            }
        }

        /// <summary>
        /// Останавливает хосты сервисов.
        /// </summary>
        public static void StopServices()
        {
            // Потокобезопасное удаление хостов сервисов, предварительно закрывая их.
            lock (_hosts)
            {
                // A copy is iterated because entries are removed inside the loop. The lock is
                // reentrant, so StartServices can call this while already holding it.
                foreach (var host in _hosts.ToList())
                {
                    // Closing failures are turned into Abort, so one bad host does not keep the
                    // rest in the list.
                    host.CloseSafe();
                    _hosts.Remove(host);
                }
            }
        }

        #endregion

        /// <summary>
        /// Возвращает, значение, указывающее, что сервисы WCF выполняются (работает прослушивание клиентских запросов).
        /// </summary>
        public static bool IsOpen
        {
            get
            {
                // An empty list gives false, because TrueForAll on an empty list is true.
                // Otherwise every host must be Opened.
                lock (_hosts)
                    return _hosts.Any()
                        && _hosts.TrueForAll(x => x.State == CommunicationState.Opened);
            }
        }
    }
}
