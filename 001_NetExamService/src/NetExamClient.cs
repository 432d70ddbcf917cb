using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

using Forward.Toolkit;
using Forward.Toolkit.Extensions;
using Forward.Toolkit.Patterns;

using ZalteRia;
using ZalteRia.WCF;
using ZalteRia.WCF.Events;
using TicketContract = ZalteRia.WCF.TicketContract;

using static ZalteRia.NLoggerWrapper;

namespace NetExamService
{
  /// <summary>
  /// Клиент 
  /// </summary>
  public class NetExamClient : NotifyableObject
  {
    /// <summary>
    /// Внешний идентификатор рабочей станции
    /// </summary>
    private readonly string m_pcUniqueId;

    /// <summary>
    /// Дата время последней активности клиента
    /// </summary>
    private DateTime m_lastActivityTime;

    /// <summary>
    /// Имя рабочей станции
    /// </summary>
    private readonly string m_id;

    /// <summary>
    /// Текущий билет
    /// </summary>
    private TicketContract m_ticket;

    /// <summary>
    /// Текущий билет бонусных вопросов
    /// </summary>
    private TicketContract m_bonusTicket;

    /// <summary>
    /// Состояние тестирования
    /// </summary>
    private ClientTestingStatus m_clientTestingStatus;

    /// <summary>
    /// Событие - запрошен новый тикет
    /// </summary>
    public Action TicketRequest;

    /// <summary>
    /// Событие, вызывающееся при смене состояния тестирования для любого из экземпляров клиентов
    /// </summary>
    public static event ClientTestingStatusChanged BroadcastClientTestingStatusChanged;

    /// <summary>
    /// Выполнить метод - смена состояния тестирования клиентов
    /// </summary>
    /// <param name="cli"></param>
    /// <param name="status"></param>
    private static void OnBroadcastClientTestingStatusChanged(NetExamClient cli, ClientTestingStatus status)
    {
      // Static event. Handlers stay subscribed for the life of the process, and are called for
      // every client.
      BroadcastClientTestingStatusChanged?.Invoke(cli, status);
    }


    /// <summary>
    /// Событие перезагрузки времени до закрытия сессии
    /// </summary>
    public event EventHandler ResetTimeoutRequest;


    /// <summary>
    /// Событие - смена состояния тестирования
    /// </summary>
    public event ClientTestingStatusChanged OnClientTestingStatusChanged;

    /// <summary>
    /// Выполнить метод - смена состояния тестирования клиента
    /// </summary>
    /// <param name="status"></param>
    private void ExecuteOnClientTestingStatusChanged(ClientTestingStatus status)
    {
      // A status change also counts as activity, which keeps IsOpened true.
      RegisterActivity();
      OnClientTestingStatusChanged?.Invoke(this, status);
      OnBroadcastClientTestingStatusChanged(this, status);
    }

    /// <summary>
    /// Сообщения для клиента
    /// </summary>
    private readonly List<EventBase> m_messages = new List<EventBase>();

    /// <summary>
    /// Событие - регистрация активности клиента
    /// <remarks>Событие с пустым делегатом</remarks>
    /// </summary>
    public EventHandler ActivityRegistered = (s, e) => { };


    /// <summary>
    /// Фабрика билетов
    /// </summary>
    public LambdaFactory<TicketContract> TicketFactory { get; set; }


    /// <summary>
    /// Создать инстанс клиента
    /// </summary>
    public NetExamClient(string id, string pcUniqueID)
    {
      Log("NetExamClient.ctor: {0}, {1}", id, pcUniqueID);

      // Activity is recorded before the threshold and ID are set, so ActivityRegistered handlers
      // see a null ID.
      RegisterActivity();
      // By default a client that has been silent for 10 seconds is no longer open, and its seat
      // can be taken again.
      InactivityThreshold = TimeSpan.FromSeconds(10);

      m_id = id;
      m_pcUniqueId = pcUniqueID;

      System.Diagnostics.Trace.WriteLine($"Client {id} with uid {m_pcUniqueId} connected");
    }

    /// <summary>
    /// Регистрация события активности клиента
    /// </summary>
    private void RegisterActivity()
    {
      m_lastActivityTime = DateTime.Now;
      ActivityRegistered.InvokeSafe(this);
    }


    /// <summary>
    /// Имя компьютера
    /// </summary>
    public string ID => m_id;

    /// <summary>
    /// Вернуть уникальный идентификатор рабочей станции, полученный с клиента
    /// </summary>
    public string UniquePCIndentifier => m_pcUniqueId;

    /// <summary>
    ///  Пользователь клиента открыт или неактивен
    /// </summary>
    public bool IsOpened => DateTime.Now - m_lastActivityTime < InactivityThreshold;

    /// <summary>
    /// Таймаут неактивности клиента
    /// </summary>
    public TimeSpan InactivityThreshold { get; set; }

    /// <summary>
    /// Текущий билет
    /// </summary>
    public TicketContract Ticket
    {
      get { return m_ticket; }
      set
      {
        UpdateProperty(() => Ticket, ref m_ticket, value, () =>
        {
          Log("NetExamClient[{0}]: Ticket changed on {1}", m_id, m_ticket?.Id);
        });
      }
    }

    /// <summary>
    /// Бонус
    /// </summary>
    public TicketContract TicketBonus
    {
      get => m_bonusTicket;
      set
      {
        UpdateProperty(() => TicketBonus, ref m_bonusTicket, value, () =>
        {
          // A new bonus ticket clears the chosen blocks in place, without replacing the list, and
          // then raises every block-related notification.
          Blocks?.Do(x => x.Clear());
          OnBlocksChanged();
          Log("NetExamClient[{0}]: TicketBonus changed", m_id);
        });
      }
    }


    /// <summary>
    /// Уведомить об изменении выбранных блоков
    /// </summary>
    /// <param name="notifyBlocksChanged"></param>
    private void OnBlocksChanged(bool notifyBlocksChanged = true)
    {
      if ( notifyBlocksChanged )
        OnPropertyChanged(() => Blocks);

      OnPropertyChanged(() => TicketActiveBlocks);
      OnPropertyChanged(() => TicketActiveBlocksForLesson);
    }

    /// <summary>
    /// Блоки, выбранные клиентом
    /// </summary>
    public List<int> Blocks
    {
      get => m_blocks;
      // Passes false because UpdateProperty already announces Blocks itself.
      set => UpdateProperty(() => Blocks, ref m_blocks, value, () => OnBlocksChanged(false));
    }
    private List<int> m_blocks;

    /// <summary>
    /// Получить выборку из блоков, выбранных клиентом
    /// </summary>
    public ObservableCollection<QuestionContract> TicketActiveBlocks => GetActiveBlocks();

    /// <summary>
    /// Получить выборку из блоков, выбранных клиентом для отображения на левой стороне экрана
    /// </summary>
    public ObservableCollection<QuestionContract> TicketActiveBlocksForLesson => GetActiveBlocksForLesson();


    /// <summary>
    /// Получить ввыборку из блоков, выбранных клиентом
    /// </summary>
    private ObservableCollection<QuestionContract> GetActiveBlocks()
    {
      if ( Blocks == null || TicketBonus == null )
        return null;

      ObservableCollection<QuestionContract> result = new ObservableCollection<QuestionContract>();

      foreach ( var question in TicketBonus.Questions )
      {
        if ( Blocks.Contains(question.BlockNum) )
          result.Add(question);
      }

      // An empty selection gives null rather than an empty collection.
      if ( !result.Any() )
        return null;
      return result;
    }

    /// <summary>
    /// Получить выборку из блоков, выбранных клиентом для отображения на левой стороне экрана
    /// </summary>
    private ObservableCollection<QuestionContract> GetActiveBlocksForLesson()
    {
      if ( Blocks == null || TicketBonus == null )
        return null;

      var selected = TicketBonus.Questions
        .Where(q => Blocks.Contains(q.BlockNum))
        .OrderBy(q => q.Num)
        .ToList();

      if ( !selected.Any() )
        return null;

      var result = new ObservableCollection<QuestionContract>();

      // Always yields 20 slots, numbered 1 to 20. Missing numbers are filled with empty
      // placeholder questions. Questions numbered outside 1..20 are dropped, and for a duplicate
      // number only the first is kept.
      for ( int i = 1; i <= 20; i++ )
      {
        result.Add(selected.FirstOrDefault(b => b.Num == i) ?? new QuestionContract() { Num = i });
      }
      return result;
    }


    /// <summary>
    /// Состояние тестирования
    /// </summary>
    public ClientTestingStatus ClientTestingStatus
    {
      get { return m_clientTestingStatus; }
      set
      {
        UpdateProperty(() => ClientTestingStatus, ref m_clientTestingStatus, value, () =>
        {
          // ExecuteOnClientTestingStatusChanged registers activity again, so RegisterActivity runs
          // twice per change.
          RegisterActivity();
          ExecuteOnClientTestingStatusChanged(value);
          OnPropertyChanged(() => IsInteracting);
          Log("NetExamClient[{0}]: ClientTestingStatus changed on {1}", m_id, value);
        });
      }
    }
   

    /// <summary>
    /// Работает ли пользователь с системой
    /// </summary>
    public bool IsInteracting => m_clientTestingStatus != ClientTestingStatus.None;

    /// <summary>
    /// Отключить клиента от сервиса
    /// </summary>
    public void Unregister()
    {
      Log("NetExamClient[{0}].Unregister()", m_id);
      NetExamClientManager.Uninitalize(this);
    }

    /// <summary>
    /// Сброс таймаута до закрытия сессии
    /// </summary>
    internal void ResetTimeout()
    {
      Log("NetExamClient[{0}].ResetTimeout()", m_id);
      ResetTimeoutRequest?.InvokeSafe(this, EventArgs.Empty);
    }

    /// <summary>
    /// Создать новый билет
    /// </summary>
    internal void CreateNewTicket()
    {
      RegisterActivity();
      // Throws if TicketFactory has not been assigned.
      Ticket = TicketFactory.Create();
    }

    /// <summary>
    /// Клиент явно попросил определённый билет
    /// </summary>
    public bool ExcplicitTicket { get; set; }

    /// <summary>
    /// Создать новый билет для бонуса
    /// </summary>
    internal void CreateNewBonusTicket()
    {
      RegisterActivity();
      TicketBonus = TicketFactory.Create();
    }

    /// <summary>
    /// Запросить сообщение для клиента
    /// </summary>
    public List<EventBase> PollMessages()
    {
      lock ( m_messages )
      {
        // The queue is copied and cleared under the lock, so each message is delivered exactly
        // once.
        var result = m_messages.ToList();
        m_messages.Clear();
        RegisterActivity();

        // A shutdown or app-close command is the last message this client sees. The client
        // unregisters on delivery, and its seat is freed.
        if ( result.OfType<SwitchPCOffEvent>().Any() ||
              result.OfType<CloseClientAppEvent>().Any() )
        {
          Unregister();
        }


        return result;
      }
    }

    /// <summary>
    /// Обновить таймаут клиента
    /// </summary>
    /// <param name="timeoutForClient"></param>
    public void UpdateTimeout(TimeSpan timeoutForClient)
    {
      Log("NetExamClient[{0}].UpdateTimeout({1})", m_id, timeoutForClient);
      lock ( m_messages )
      {
        // At most one timer event is queued. Later calls overwrite its Timeout, so only the latest
        // value is delivered.
        var @event = m_messages.OfType<UpdateTimerEvent>().FirstOrDefault();
        if ( @event == null )
        {
          @event = new UpdateTimerEvent();
          m_messages.Add(@event);
        }

        @event.Timeout = timeoutForClient;
      }
    }


    /// <summary>
    /// Попросить подтверждения данных о студенте
    /// </summary>
    public void RequestDataApprovement(ClientInfo clientInfo)
    {
      Log("NetExamClient[{0}].RequestDataApprovement()", m_id);
      lock ( m_messages )
      {
        // Only one pending assignment is kept. A later student replaces an earlier undelivered
        // one.
        var @event = m_messages.OfType<AssignStudentEvent>().FirstOrDefault();
        if ( @event == null )
        {
          @event = new AssignStudentEvent();
          m_messages.Add(@event);
        }

        @event.Student = clientInfo;
        // Takes effect at once, before the client has received the event.
        ExcplicitTicket = clientInfo.ExplicitTicket;
      }
    }


    /// <summary>
    /// Остановить тестирование клиента
    /// </summary>
    /// <param name="force">Без ограничения по времени</param>
    public void RequestStopExam(bool force)
    {
      Log("NetExamClient[{0}].RequestStopExam()", m_id);
      lock ( m_messages )
      {
        var @event = m_messages.OfType<InterruptExamEvent>().FirstOrDefault();
        if ( @event == null )
        {
          @event = new InterruptExamEvent();
          m_messages.Add(@event);
        }

        // A repeated request overwrites Force with the latest value.
        @event.Force = force;
      }
    }

    /// <summary>
    /// Попросить закрыть приложение клиента
    /// </summary>
    public void RequestShutdown()
    {
      Log("NetExamClient[{0}].RequestShutdown()", m_id);
      lock ( m_messages )
      {
        var @event = m_messages.OfType<CloseClientAppEvent>().FirstOrDefault();
        if ( @event == null )
        {
          @event = new CloseClientAppEvent();
          m_messages.Add(@event);
        }
      }
    }

    /// <summary>
    /// Попросить выключить рабочую станцию
    /// </summary>
    public void RequestShutdownPC()
    {
      Log("NetExamClient[{0}].RequestShutdownPC()", m_id);
      lock ( m_messages )
      {
        var @event = m_messages.OfType<SwitchPCOffEvent>().FirstOrDefault();
        if ( @event == null )
        {
          @event = new SwitchPCOffEvent();
        }

        // The event is added to the queue only if it is not already in it.
        m_messages.AddIfUnique(@event);
      }
    }


    /// <summary>
    /// Уведомить клиента, что времы, отпущенное на сессию, закончилось, и экзамен закрыт.
    /// </summary>
    public void NotifySessionFinished()
    {
      Log("NetExamClient[{0}].NotifySessionFinished()", m_id);
      lock ( m_messages )
      {
        // Repeat notifications before a poll are collapsed into one event.
        var @event = m_messages.OfType<SessionFinishedEvent>().FirstOrDefault();

        if ( @event == null )
        {
          @event = new SessionFinishedEvent();
          m_messages.Add(@event);
        }
      }
    }

    /// <summary>
    /// Новый билет
    /// </summary>
    internal void NewTicketRequest()
    {
      Log("NetExamClient[{0}].NewTicketRequest()", m_id);
      // InvokeSafe skips a null TicketRequest.
      TicketRequest.InvokeSafe();
    }

  }
}
