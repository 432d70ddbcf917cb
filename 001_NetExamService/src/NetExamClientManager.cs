using System;
using System.Collections.Generic;
using System.Linq;

using Forward.NetExam.Common;

using Forward.Toolkit.Extensions;

using ZalteRia;
using ZalteRia.WCF;
using static ZalteRia.NLoggerWrapper;

namespace NetExamService
{
  /// <summary>
  /// Static registry of workstation clients and bans. Client lookups ignore case, but ban keys are
  /// compared case-sensitively. Only the write in Initialize takes a lock on _clients.
  /// </summary>
  public static class NetExamClientManager
  {

    /// <summary>
    /// Временное хранилище банов по идентификатору рабочей станции
    /// </summary>
    private static readonly Dictionary<string, DateTime> _banStorage = new Dictionary<string, DateTime>();

    /// <summary>
    /// Клиенты
    /// </summary>
    private static readonly Dictionary<string, NetExamClient> _clients = new Dictionary<string, NetExamClient>(StringComparer.CurrentCultureIgnoreCase);

    /// <summary>
    /// Событие - потключился клиент
    /// </summary>
    public static event ClientConnnect OnClientConnnect;

    /// <summary>
    /// Событие - отключился клиент
    /// </summary>
    public static event ClinetDisconnect OnClinetDisconnect;

    /// <summary>
    /// Событие - запрошена смена состояния клиента
    /// </summary>
    public static event ClientWhoIs OnClientWhoIs;

    /// <summary>
    /// Событие - обновление состояния клиента
    /// </summary>
    public static event ClientUpdate OnClientUpdate;

    /// <summary>
    /// Событие - запрошено создание билета
    /// </summary>
    public static event ClientGetNewTicket OnClientGetNewTicket;


    /// <summary>
    /// Выполнить метод - обновление состояния клиента
    /// </summary>
    internal static void ExecuteOnClientUpdate(string id)
    {
      // GetClient returns null for an unknown id, so handlers can receive a null client.
      OnClientUpdate.InvokeSafe(GetClient(id));
    }

    /// <summary>
    /// Выполнить метод - запрошено создание билета
    /// </summary>
    internal static void ExecuteOnClientGetNewTicket(NetExamClient client)
    {
      OnClientGetNewTicket.InvokeSafe(client);
    }

    /// <summary>
    /// Вызвать событие - подключение или отключение клиента
    /// </summary>
    /// <param name="connect">True - подключение, False - отключение</param>
    /// <param name="client">Клиент</param>
    public static void ExcuteOnClient(bool connect, NetExamClient client)
    {

      // client.ID is read before the event is raised, so a null client throws here.
      Log("ExcuteOnClient: cli{0}", client.ID);
      if ( connect )
        OnClientConnnect.InvokeSafe(client);
      else
        OnClinetDisconnect.InvokeSafe(client);
    }

    /// <summary>
    /// Все клиенты
    /// </summary>
    public static IEnumerable<NetExamClient> Clients => _clients.Values.ToList();

    #region BAN Client

    /// <summary>
    /// Форматировать ключ хранилища для рабочей станции
    /// </summary>
    private static string GetBanKeyForPC(string uniquePCIdentifier)
    {
      // A blank identifier gives a null key. Dictionary lookups with a null key throw.
      if(string.IsNullOrWhiteSpace(uniquePCIdentifier))
        return null;

      // The "PC:" prefix keeps workstation bans apart from bans keyed by a client ID in the same
      // storage.
      return "PC:" + uniquePCIdentifier;
    }

    /// <summary>
    /// Забанить рабочую станцию
    /// </summary>
    /// <param name="uniquePCIdentifier">Идентификатор рабочей станции</param>
    /// <param name="banTime">Время, на которое ставится барн</param>
    public static void BanPC(string uniquePCIdentifier, TimeSpan banTime)
    {
      Log("BanClient: cli/uid:{0}", uniquePCIdentifier);

      // Without this check, a blank identifier would reach the dictionary as a null key.
      if ( string.IsNullOrWhiteSpace(uniquePCIdentifier) )
        return;

      // A zero or negative duration lifts the ban instead of setting one.
      if ( banTime <= TimeSpan.Zero )
      {
        RemovePCBan(uniquePCIdentifier);
        return;
      }

      var key = GetBanKeyForPC(uniquePCIdentifier);

      // Bans accumulate. An active expiry is extended by banTime, otherwise the count starts
      // from now. For example, a ban expiring at 10:05 plus 5 minutes expires at 10:10; one that
      // has already passed counts from now.
      var dt = _banStorage.GetValueOrDefault(key, DateTime.Now);
      _banStorage[key] = (dt > DateTime.Now ? dt : DateTime.Now).Add(banTime);
    }

    /// <summary>
    /// Забанить клиента
    /// </summary>
    /// <param name="client">клиент</param>
    /// <param name="banTime">Время, на которое ставится барн</param>
    public static void BanClient(NetExamClient client, TimeSpan banTime)
    {
      Log("BanClient: cli{0}", client.ID);

      // A zero or negative duration lifts the ban, as in BanPC.
      if ( banTime <= TimeSpan.Zero )
      {
        RemoveBan(client);
        return;
      }

      // Do skips the body for a null client, but client.ID in the log above is read first.
      client.Do(x =>
      {
        // Keyed by the raw client ID, with no prefix, and extended the same way as in BanPC.
        var dt = _banStorage.GetValueOrDefault(x.ID, DateTime.Now);
        _banStorage[x.ID] = (dt > DateTime.Now ? dt : DateTime.Now).Add(banTime);
      });
    }

    /// <summary>
    /// Снять бан с рабочей станции
    /// </summary>
    /// <param name="uniquePCIdentifier">идентификатор рабочей станции</param>
    public static void RemovePCBan(string uniquePCIdentifier)
    {
      Log("RemoveBan: cli/uid:{0}", uniquePCIdentifier);

      // A blank identifier gives a null key: it has no ban to remove.
      var key = GetBanKeyForPC(uniquePCIdentifier);
      if ( key != null )
        _banStorage.Remove(key);
    }

    /// <summary>
    /// Снять бан с клиента
    /// </summary>
    /// <param name="client">Клиент</param>
    public static void RemoveBan(NetExamClient client)
    {
      Log("RemoveBan: cli{0}", client.ID);

      client.Do(x =>
      {
        _banStorage.Remove(x.ID);
      });
    }
    #endregion

    #region Client

    /// <summary>
    /// Зарегистрировать клиента в сервисе
    /// </summary>
    /// <param name="client">Клиент</param>
    /// <returns>False - если достиг лимита или клиент уже зарегестрирован</returns>
    internal static bool Initialize(NetExamClient client)
    {
      Log("Initialize: cli{0}", client.ID);

      // The ID must be an integer. It serves as the seat number, checked against the range below.
      if ( !int.TryParse(client.ID, out var num) )
        return false;

      // Seats are numbered from 1 to MaxConnections inclusive.
      if ( num < 1 || num > DefaultConfiguration.MaxConnections )
      {
        Log("Failed: cli{0} !! cant carry more clients", client.ID);
        return false;
      }

      // An entry that has gone inactive can be replaced. Only one still active within its
      // threshold blocks registration.
      if ( _clients.TryGetValue(client.ID, out var cli) )
      {
        if ( cli.IsOpened )
        {
          Log("Initialize: cli{0} already registered", client.ID);
          return false;
        }
      }

      // Registration is refused while either the client-ID ban or the workstation ban has not
      // expired: the workstation ban is checked unless the client-ID ban is still active. A
      // blank UniquePCIndentifier has no workstation ban.
      if ( (_banStorage.TryGetValue(client.ID, out var ban) && DateTime.Now <= ban) ||
        (GetBanKeyForPC(client.UniquePCIndentifier) is string pcKey && _banStorage.TryGetValue(pcKey, out ban)) )
      {
        // A ban still applies at exactly its expiry instant.
        if ( DateTime.Now <= ban )
        {
          Log("Initialize: cli{0} already registered", client.ID);
          return false;
        }
      }

      // Expired bans are removed here, so they do not pile up or get extended from an old expiry.
      RemoveBan(client);
      RemovePCBan(client.UniquePCIndentifier);

      lock ( _clients )
      {
        // Overwrites any inactive client already holding this seat.
        _clients[client.ID] = client;
      }

      // Raised only after the client is stored, so handlers can find it through GetClient.
      ExcuteOnClient(true, client);
      return true;



    }

    /// <summary>
    /// Удалить клиента
    /// </summary>
    /// <param name="client">Клиент</param>
    public static void Uninitalize(NetExamClient client)
    {
      Log("Uninitalize: cli{0}", client.ID);

      if ( _clients == null )
        return;

      if ( !_clients.ContainsKey(client.ID) )
        return;

      // Removal takes no lock, unlike registration.
      _clients.Remove(client.ID);
      ExcuteOnClient(false, client);
      System.Diagnostics.Trace.WriteLine($"Client {client.ID} unregistered");
    }

    /// <summary>
    /// Вызвать событие - запрошена смена состояния клиента
    /// </summary>
    /// <param name="clientInfo">Клиент</param>
    internal static void WhoIs(ClientInfo clientInfo)
    {
      OnClientWhoIs.InvokeSafe(clientInfo);
    }

    /// <summary>
    /// Сброс таймаута для клиента
    /// </summary>
    /// <param name="id">Ид клиента</param>
    internal static void ResetTimer(string id)
    {
      // Do skips an unknown id, so ResetTimer does nothing for it.
      _clients
        .GetValueOrDefault(id)
        .Do(x => x.ResetTimeout());
    }

    /// <summary>
    /// Получить клиента по идентификатору
    /// </summary>
    /// <param name="id">Идентификатор клиента</param>
    public static NetExamClient GetClient(string id)
    {
      return _clients.GetValueOrDefault(id);
    }


    /// <summary>
    /// Отключить клиента от сервиса
    /// </summary>
    /// <param name="computerName">Идентификатор клиента</param>
    internal static void Uninitalize(string computerName)
    {
      NetExamClient cli = GetClient(computerName);
      if (cli != null)
        cli.Unregister();
    }

    /// <summary>
    /// Может ли пользователь с данным идентификатором рабочей станции пытаться создать нвый экземпляр
    /// </summary>
    /// <param name="computerName">Идентификатор клиента на сервере</param>
    /// <param name="pcUniqueID">Уникальный идентификатор рабочей станции</param>
    /// <returns>True - если может создать</returns>
    internal static bool CanInitialize(string computerName, string pcUniqueID)
    {
      // Uses the same checks as Initalize but is stricter. A blank workstation identifier is
      // refused here, and bans are not checked.
      if ( string.IsNullOrWhiteSpace(pcUniqueID) )
        return false;

      if ( !int.TryParse(computerName, out var num) )
        return false;

      if ( num < 1 || num > DefaultConfiguration.MaxConnections )
        return false;

      if ( !_clients.TryGetValue(computerName, out var cli) )
        return true;

      // A seat whose client is inactive counts as free.
      return !cli.IsOpened;
    }
    #endregion
  }
}
