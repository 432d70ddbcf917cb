/*
 * Keeps one static duplex connection from this workplace to the exam server, and the rest of the
 * client reaches the server through it. Most static senders first call ValidateConnection. When
 * the link is down, that call clears the stored ClientInfo and starts the TryConnect retry loop if
 * none is running. The single SrvClient instance receives the server's callbacks: ItIsYou
 * registers the student and starts a lesson, Stop aborts it, and Shutdown closes the window.
 * Tickets, the theory chapter and ClientInfo are static state shared by both directions.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using System.Windows;
using NetExamClient.Controls;
using NetExamClient.NetExamSrvClient;
using NetExamClient.Service;
using NetExamClient.Settings;
using ZalteRia;
using ZalteRia.WCF;
using ClientInfo = NetExamClient.NetExamSrvClient.ClientInfo;
using TicketContract = NetExamClient.NetExamSrvClient.TicketContract;
using AnswerContract = NetExamClient.NetExamSrvClient.AnswerContract;
using QuestionContract = NetExamClient.NetExamSrvClient.QuestionContract;
using Language = Forward.NetExam.Shared.Language;

namespace NetExamClient.Service
{
	/// <summary>
	/// Поточный клиент
	/// </summary>
	[CallbackBehavior(ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = true)]
	public class SrvClient : ICallbackContract
	{
		/// <summary>
		/// Held inside the UI lambdas of the ItIsYou re-registration path and of Stop, so a remote
		/// stop and a lesson restart never change the view model at the same time.
		/// </summary>
		private static readonly object _lock = new object();
		/// <summary>
		/// Set by ItIsYou and reset to null by ValidateConnection and TryConnect whenever the link
		/// is lost. After a reconnect, the next ItIsYou therefore counts as a new registration.
		/// </summary>
		private static ClientInfo _clientInfo = null;
		/// <summary>
		/// Set when the server refuses the workplace. TryConnect then stops, and nothing in this
		/// class resets the flag, so any later loop exits on its first pass.
		/// </summary>
		private static bool _isConnectionDenied;

		public static ClientInfo ClientInfo => _clientInfo;

		#region сервисные функции

		private static NetExamServiceClient _client;
		/// <summary>
		/// Set and cleared by LoadTicket and cleared by Stop. TicketBonus is only filled when the
		/// procedure is p_new.
		/// </summary>
		public static TicketContract Ticket { get; private set; }
		public static TicketContract TicketBonus { get; private set; }

		/// <summary>
		/// Set and cleared by LoadTheory and cleared by Stop.
		/// </summary>
		public static TheoryChapterContract Chapter { get; private set; }

		/// <summary>
		/// Every NetExamServiceClient is given this same object, so each reconnect keeps the same
		/// callback handler.
		/// </summary>
		private static readonly SrvClient _callbackInstance;

		private static String AddressString
		{
			get { return $"net.tcp://{ServiceSettings.Current.ServerName}:{ServiceSettings.Current.Port}/{SrvParams.SRV_NAME}"; }
		}

		/// <summary>
		/// Runs on first use of SrvClient. The callback instance must exist before Connect, which
		/// wraps it in an InstanceContext. The client is only created here, not opened, so the
		/// first ValidateConnection sees it as not open and starts TryConnect.
		/// </summary>
		static SrvClient()
		{
			_callbackInstance = new SrvClient();
			Connect();
		}

		private static void Connect()
		{
			// A new client object is built on each call, because a WCF client that was closed or
			// faulted cannot be reopened; this is why Open calls Close before Connect.
			_client = new NetExamServiceClient(new InstanceContext(_callbackInstance), SrvParams.SrvBinding,
				new EndpointAddress(AddressString));
		}

	
		public static bool IsOpen => _client.State == CommunicationState.Opened;
		/// <summary>
		/// Faulted is checked separately because Close must abort a faulted client, and TryConnect
		/// keeps showing the outage screen while the client is in that state.
		/// </summary>
		private static bool IsFaulted => _client.State == CommunicationState.Faulted;

		/// <summary>
		/// Server callback that confirms the workplace. It is a re-registration only when stored
		/// info exists for the same StudentId and was already marked IsOk. The new info then
		/// replaces the old, keeps IsOk and restarts the current lesson on the UI side.
		/// </summary>
		public void ItIsYou(ClientInfo clientInfo)
		{
			ServiceSettings.LoggerWrite("Запрос на подтверждение с сервера (ItIsYou)");
			if (_clientInfo != null && _clientInfo.StudentId == clientInfo.StudentId && _clientInfo.IsOk)
			{
				_clientInfo = clientInfo;
				_clientInfo.IsOk = true;
				ServiceSettings.LoggerWrite("Повторная регистрация :" + _clientInfo);
				NetExamHelper.callFunctionFromThread(() =>
				{
					lock (_lock)
					{
						// The 500 ms pause is taken while holding _lock, so a Stop lambda that
						// arrives now waits until this block has finished.
						Thread.Sleep(500);
						MainViewModel.Current.CurrentLessonKind = clientInfo.LessonKind;
						// Test restores the lesson texts and starts the test, and Theory clears
						// them and starts theory. Any other LessonKind throws
						// NotImplementedException inside the lambda.
						switch (clientInfo.LessonKind)
						{
							case LessonKind.Test:
								MainViewModel.Current.LessonItemName = clientInfo.LessonItemName;
								MainViewModel.Current.SetTestKindText(clientInfo.TestKindName, clientInfo.CategoryName);
								MainViewModel.Current.TestTypeText = clientInfo.TestTypeName;
								MainWindow.Current.ExecuteStartLesson();
								break;
							case LessonKind.Theory:
								MainViewModel.Current.LessonItemName = null;
								MainViewModel.Current.TestKindText = null;
								MainViewModel.Current.TestTypeText = null;
								MainWindow.Current.ExecuteStartLessonTheory();
								break;
							default:
								throw new NotImplementedException();
						}
					}
				});
				return;
			}
			// First registration or a different student. ClientInfo is stored before the UI work;
			// the lambda reads the argument, which a connection check cannot clear meanwhile.
			_clientInfo = clientInfo;
			ServiceSettings.LoggerWrite("Новая регистрация :" + _clientInfo);
			// Unlike the re-registration path, this lambda takes no lock. For a test it fills the
			// test texts first, and then every lesson kind goes to ExecuteItIsYou.
			NetExamHelper.callFunctionFromThread(() =>
			{
				Thread.Sleep(500);
				if (clientInfo.LessonKind == LessonKind.Test)
				{
					MainViewModel.Current.SetTestKindText(clientInfo.TestKindName, clientInfo.CategoryName);
					MainViewModel.Current.TestTypeText = clientInfo.TestTypeName;
				}
				MainWindow.Current.ExecuteItIsYou(clientInfo);
			});
		}

		/// <summary>
		/// Server callback that aborts the current lesson. Tickets and chapter are cleared at once
		/// on the calling thread, before the UI lambda runs, so readers find no lesson even while
		/// the lambda is still pending.
		/// </summary>
		public void Stop()
		{
			ServiceSettings.LoggerWrite("Остановка теста");
			Ticket = null;
			TicketBonus = null;
			Chapter = null;
			MainViewModel.Current.IsWaitingForNewLessonItem = false;
			NetExamHelper.callFunctionFromThread(() =>
			{
				lock (_lock)
				{
					//тест был прерван
					var prevLessonKind = MainViewModel.Current.CurrentLessonKind;
					MainViewModel.Current.CurrentLessonKind = LessonKind.Undefined;
					MainViewModel.Current.LessonItemName = string.Empty;
					MainViewModel.Current.TestPassingProgressVisibility = Visibility.Collapsed;
					MainViewModel.Current.TimerVisibility = Visibility.Collapsed;
					// Перерисовываем страницу
					if (LessonPage.Current != null)
					{
						LessonPage.Current.Abort();
					}
					if (TicketBonusInfo.Current != null)
					{
						TicketBonusInfo.Current.Abort();
					}

					Thread.Sleep(500);
					if (prevLessonKind == LessonKind.Theory)
						MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.TheoryCorrupt",
							"Изучение теории было удаленно прервано."), true);
					else 
					{
						MainViewModel.Current.QuestionCount = 0;

						MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.TestCorrupt", "Тестирование было удаленно прервано."), true);
					}
					ServiceSettings.LoggerWrite("Занятие было удаленно прервано.");
				}
			});
		}

		public void Shutdown()
		{
			MainWindow.Current.Shutdown();
		}

		/// <summary>
		/// Попытки подключения
		/// </summary>
		static void TryConnect()
		{
			// reportOutage makes the "no connection" screen appear once per outage. After that it
			// is shown again only while the client is Faulted.
			var reportOutage = true;
			// Each pass ends with a one-second sleep. A lost server is therefore retried every
			// second until it answers, the window closes or the workplace is refused.
			while (true)
			{
				ServiceSettings.LoggerWrite("Trying to connect");

				if (MainWindow.IsClosing || _isConnectionDenied)
					break;
				if (IsOpen == false)
				{
					// The lesson name is cleared on every pass while disconnected, not only on the
					// first one.
					MainViewModel.Current.LessonItemName = string.Empty;
					try
					{
						Open();
						ServiceSettings.LoggerWrite("Подключение установлено");
						// On success reportOutage is re-armed so the next outage is reported
						// again, and the default screen is shown with an empty message.
						reportOutage = true;
						MainWindow.Current.ExecuteDefault("", true);
					}
					catch (ConnectionDeclinedException)
					{
						// A refusal closes the client and shows the refusal text. Setting
						// _isConnectionDenied ends the loop at the top of the next pass.
						Close();
						MainWindow.Current.ExecuteDefault(
							Language.Instance.Get("SrvClient.NoRegister", "Сервер не подтвердил регистрацию рабочего места."),
							true);
						_isConnectionDenied = true;
					}
					catch (Exception e)
					{
						if (reportOutage || IsFaulted)
						{
							if (!MainWindow.IsClosing)
							{
								ServiceSettings.LoggerWrite("Подключение не установленно - " + e);
								if (LessonPage.Current != null)
								{
									LessonPage.Current.Abort();
								}
								MainWindow.Current.ExecuteDefault(
									Language.Instance.Get("SrvClient.NoConnectServer", "Нет подключения к серверу."), true);
								reportOutage = false;
								// Clearing ClientInfo here makes the next ItIsYou a new
								// registration rather than a restart of the previous lesson.
								_clientInfo = null;
							}
						}
					}
				}
				Thread.Sleep(1000);
			}
			// Reset only after the loop has ended, so ValidateConnection never starts a second
			// loop while this one runs.
			_tryConnectRunning = false;
		}

		[DebuggerStepThrough]
		internal static void Open()
		{
			// Close first, so the old channel is closed or aborted before Connect replaces it.
			// Initialize with the workplace number is the first call on the new channel. A false
			// answer raises ConnectionDeclinedException, and any communication error goes on to
			// TryConnect's general catch.
			Close();
			Connect();
			if (!_client.Initialize(ServiceSettings.Current.WorkPlaceNum.ToString()))
				throw new ConnectionDeclinedException(ServiceSettings.Current.WorkPlaceNum);
		}

		private static bool _tryConnectRunning = false;
		/// <summary>
		/// Reports whether the link is usable and starts recovery when it is not: ClientInfo is
		/// cleared and TryConnect is handed to callFunctionFromThread unless a loop is already
		/// running. The result is IsOpen read again afterwards, and callers skip their send when it
		/// is false.
		/// </summary>
		public static bool ValidateConnection()
		{
			if (IsOpen == false)
			{
				ServiceSettings.LoggerWrite("ValidateConnection - нет подключения");
				_clientInfo = null;
				if (!_tryConnectRunning)
				{
					ServiceSettings.LoggerWrite("ValidateConnection - Запуск подключения callFunctionFromThread(TryConnect)");
					_tryConnectRunning = true;
					NetExamHelper.callFunctionFromThread(TryConnect);
				}
			}
			else
			{
				ServiceSettings.LoggerWrite("ValidateConnection - подключен");
			}
			return IsOpen;
		}

		/// <summary>
		/// A client in any other state, such as Created, is left as it is.
		/// </summary>
		internal static void Close()
		{
			// An Opened client is closed. A faulted one is aborted to release its channel before
			// Connect replaces it.
			if (IsOpen)
			{
				ServiceSettings.LoggerWrite("Закрытие клиента client.Close()");
				_client.Close();
			}
			else if (IsFaulted)
				_client.Abort();
		}

		#endregion

		/// <summary>
		/// Отпарвка сообщения Сервру об активности клиента
		/// </summary>
		internal static void ItIsMe()
		{
			// Sends the stored ClientInfo as the activity signal; it is null before the first
			// ItIsYou and after a lost link. A CommunicationException only shows a message box,
			// and any other error returns the window to the default screen with the remote-error
			// text.
			try
			{
				if (ValidateConnection())
				{
					ServiceSettings.LoggerWrite("ItIsMe - попытка");
					_client.ItIsMe(ClientInfo);
					ServiceSettings.LoggerWrite("ItIsMe - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception e)
			{
				ServiceSettings.LoggerWrite("ItIsMeAsync вызвало исключение: " + e.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
			}
		}

		public static void LoadTicket()
		{
			// Both tickets are cleared and a new lesson is started before the request, so a failed
			// call leaves Ticket null rather than holding the old ticket. The client is called
			// directly, without ValidateConnection.
			Ticket = null;
			TicketBonus = null;
			LessonUtility.NewLesson();
			try
			{
				ServiceSettings.LoggerWrite("Получение основного билета - попытка");
				Ticket = _client.GetTicket(ServiceSettings.Current.WorkPlaceNum.ToString());
				ServiceSettings.LoggerWrite("Получение основного билета - успешно");
				// The new procedure may owe extra questions from the blocks with errors; its bonus
				// ticket comes with the main one (LessonUtility.ValidateTryAgain reads both).
				if (Ticket != null && ClientInfo?.TestProcedure == TestProcedure.p_new)
				{
					ServiceSettings.LoggerWrite("Получение дополнительного билета - попытка");
					// If this request fails after the main ticket has arrived, Ticket stays set
					// and TicketBonus stays null.
					TicketBonus = _client.GetBonusTicket(ServiceSettings.Current.WorkPlaceNum.ToString());
					ServiceSettings.LoggerWrite("Получение дополнительного билета - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception e)
			{
				ServiceSettings.LoggerWrite("Получение основного вызвало исключение :" + e.Message);
				// Only errors that are not CommunicationException reach the caller, after they are
				// logged.
				throw;
			}
		}
		/// <summary>
		/// Follows the LoadTicket pattern for the theory chapter: a communication error leaves
		/// Chapter null, and other errors are logged and rethrown.
		/// </summary>
		public static void LoadTheory()
		{
			Chapter = null;
			LessonUtility.NewLesson();
			try
			{
				ServiceSettings.LoggerWrite("Получение теории - попытка");
				Chapter = _client.GetTheory(ServiceSettings.Current.WorkPlaceNum.ToString());
				ServiceSettings.LoggerWrite("Получение теории - успешно");
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception e)
			{
				ServiceSettings.LoggerWrite("Получение теории вызвало исключение :" + e.Message);
				throw;
			}
		}

		/// <summary>
		/// Returns true also when the connection is not open and nothing was sent. False for any
		/// exception, so the answer is not taken as delivered.
		/// </summary>
		internal static bool SendAnswer(System.Collections.Generic.IEnumerable<AnswerContract> answers)
		{
			try
			{
				if (ValidateConnection())
				{
					ServiceSettings.LoggerWrite($"SendAnswer( TryAgain = {LessonUtility.TryAgain}) - попытка ");
					// TryAgain goes as the isBonus argument. ToArray enumerates the answers once,
					// here, before the call.
					_client.SendUserAnswer(ServiceSettings.Current.WorkPlaceNum.ToString(), LessonUtility.TryAgain, answers.ToArray());
					ServiceSettings.LoggerWrite("SendAnswer - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
				return false;
			}
			catch (Exception ex)
			{
				ServiceSettings.LoggerWrite("SendAnswer вызвало исключение: " + ex.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sends LessonUtility.BonusBlocks for this workplace. A CommunicationException shows the
		/// message and still reaches return true; only other exceptions return false.
		/// </summary>
		internal static bool SendActiveBlocks()
		{
			try
			{
				if (ValidateConnection())
				{
					// For workplace 7 with blocks 2 and 5, this logs "SendActiveBlocks(7, 2, 5) -
					// попытка".
					ServiceSettings.LoggerWrite($"SendActiveBlocks({ServiceSettings.Current.WorkPlaceNum}, {string.Join(", ", LessonUtility.BonusBlocks)}) - попытка");
						_client.SendActiveBonusBlock(ServiceSettings.Current.WorkPlaceNum.ToString(),
							LessonUtility.BonusBlocks);
					ServiceSettings.LoggerWrite("SendActiveBlocks - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception ex)
			{
				ServiceSettings.LoggerWrite("SendActiveBlocks вызвало исключение: " + ex.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reports the testing status. The communication-error path uses MainWindow.ShowMsgBox
		/// instead of MsgWindow and returns true, while other errors return false.
		/// </summary>
		internal static bool SetClientStatus(ClientTestiongStatus status)
		{
			try
			{
				if (ValidateConnection())
				{
					ServiceSettings.LoggerWrite("SendClientStatus " + status + "- попытка");
						_client.SendClientStatus(ServiceSettings.Current.WorkPlaceNum.ToString(),
							 status);
					ServiceSettings.LoggerWrite("SendClientStatus " + status + "- успешно");
				}
			}
			catch (CommunicationException e)
			{
				MainWindow.Current.ShowMsgBox("Ошибка взаимодействия с сервером");
			}
			catch (Exception ex)
			{
				ServiceSettings.LoggerWrite("SendClientStatusAsync - вызвало исключение: " + ex.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Marks a question as viewed or not, sending TryAgain as the isBonus argument. A
		/// communication error returns true and other errors return false.
		/// </summary>
		internal static bool SetViewQuestion(QuestionContract question, bool value)
		{
			try
			{
				if (ValidateConnection())
				{
					ServiceSettings.LoggerWrite($"SetViewQuestion({ServiceSettings.Current.WorkPlaceNum}, {question.ID}, {LessonUtility.TryAgain}, {value}) - попытка");
						_client.SetViewQuestion(ServiceSettings.Current.WorkPlaceNum.ToString(), question.ID, LessonUtility.TryAgain, value);
					ServiceSettings.LoggerWrite("SetViewQuestion - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception ex)
			{
				ServiceSettings.LoggerWrite("SetViewQuestion - вызвало исключение: " + ex.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Устанавливает признак "статья прочинатна" на сервере
		/// </summary>
		/// <param name="theory"></param>
		/// <param name="value">Состояние</param>
		internal static bool SetViewArticle(TheoryArticleContract theory, bool value)
		{
			try
			{
				if (ValidateConnection())
				{
					// While IsWaitingForNewLessonItem is set, nothing is sent and true is returned
					// as if the mark had been delivered. Stop clears this flag.
					if (MainViewModel.Current.IsWaitingForNewLessonItem)
					{
						return true;
					}
					ServiceSettings.LoggerWrite($"SetViewArticle({ServiceSettings.Current.WorkPlaceNum}, {theory.ID}, {value}) - попытка");
					_client.SetViewArticle(
						ServiceSettings.Current.WorkPlaceNum.ToString(), theory.ID, value);
					ServiceSettings.LoggerWrite("SetViewArticle - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception ex)
			{
				ServiceSettings.LoggerWrite("SetViewArticle - вызвало исключение: " + ex.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Посылает сообщение на сервер, что теоритические статьи изучены
		/// </summary>
		internal static bool Notify()
		{
			try
			{
				if (ValidateConnection())
				{
					// The same skip as in SetViewArticle: while a new lesson item is awaited, the
					// read notice is not sent and true is returned.
					if (MainViewModel.Current.IsWaitingForNewLessonItem)
					{
						return true;
					}
					ServiceSettings.LoggerWrite("NotifyArticleRead - попытка ");
					_client.NotifyArticleRead(ServiceSettings.Current.WorkPlaceNum.ToString());
					ServiceSettings.LoggerWrite("NotifyArticleRead - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception ex)
			{
				ServiceSettings.LoggerWrite("NotifyArticleRead вызвало исключение: " + ex.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
				return false;
			}

			return true;
		}

		/// <summary>
		/// No connection check and no catch, so any exception from the call reaches the caller.
		/// </summary>
		public static byte[] LoadImage(Guid id)
		{
			return _client.GetImage(id);
		}

		/// <summary>
		/// Reports the end of a lesson of the given kind, and errors are shown as in the other
		/// senders. The method returns nothing, so callers cannot tell whether the notice arrived.
		/// </summary>
		public static void NotifyLearningFinished(LessonKind lessonKind)
		{
			try
			{
				if (ValidateConnection())
				{
					ServiceSettings.LoggerWrite("NotifyLearningFinished - попытка ");
					_client.NotifyLearningFinished(ServiceSettings.Current.WorkPlaceNum.ToString(), lessonKind);
					ServiceSettings.LoggerWrite("NotifyLearningFinished - успешно");
				}
			}
			catch (CommunicationException e)
			{
				MsgWindow.Show("Ошибка взаимодействия с сервером", "", MsgWindowType.Informaton);
			}
			catch (Exception ex)
			{
				ServiceSettings.LoggerWrite("NotifyLearningFinished вызвало исключение: " + ex.Message);
				MainWindow.Current.ExecuteDefault(Language.Instance.Get("SrvClient.RemoteError", "Ошибка при попытке обратиться к удаленному серверу."), true);
			}
		}
		public static bool? WithoutMark { get; set; }

        /// <summary>
        /// Sends the stored ClientInfo with no connection check or catch. The call returns no
        /// ticket, and Ticket is not changed here.
        /// </summary>
        internal static void RequestNewTicket()
        {
			ServiceSettings.LoggerWrite("Запрос нового билета");
			_client.GetNextRandomTicket(_clientInfo);
		}
    }

    /// <summary>
    /// Thrown by Open when Initialize returns false, and caught by TryConnect, which then stops
    /// retrying. The refused workplace number is kept in a private field.
    /// </summary>
    public class ConnectionDeclinedException : Exception
	{
		private readonly int _workPlaceNumber;

		public ConnectionDeclinedException(int workPlaceNumber)
		{
			_workPlaceNumber = workPlaceNumber;
		}
	}
}
