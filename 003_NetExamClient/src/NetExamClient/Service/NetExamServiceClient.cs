/*
 * Implements the exam service contract by forwarding every method unchanged to the base class
 * Channel. This lets SrvClient hold one object that both makes service calls and carries the
 * callback context. Values and exceptions pass through as the channel produces them, with no local
 * state or checks.
 */
using System;
using NetExamClient.NetExamSrvClient;
using ZalteRia;
using ZalteRia.WCF;
using INetExamService = NetExamClient.NetExamSrvClient.INetExamService;
using ClientInfo = NetExamClient.NetExamSrvClient.ClientInfo;
using TicketContract = NetExamClient.NetExamSrvClient.TicketContract;
using AnswerContract = NetExamClient.NetExamSrvClient.AnswerContract;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Windows;
using NetExamClient.Controls;
using NetExamClient.Properties;
using NetExamClient.Settings;
using Language = Forward.NetExam.Shared.Language;

namespace NetExamClient.Service
{
	/// <summary>
	/// Расширение дуплексного клиента с возможностю подключения базового контракта
	/// </summary>
	public class NetExamServiceClient : DuplexClientBase<INetExamService>, INetExamService
	{
		/// <summary>
		/// SrvClient passes an InstanceContext around its single callback object, the binding from
		/// SrvParams and the net.tcp address it builds. Through that context the server's ItIsYou,
		/// Stop and Shutdown calls reach the client.
		/// </summary>
		public NetExamServiceClient(InstanceContext callbackInstance, Binding binding, EndpointAddress remoteAddress)
			: base(callbackInstance, binding, remoteAddress)
		{
		}
		/// <summary>
		/// SrvClient.Open treats a false answer for the workplace number as a refused registration
		/// and throws ConnectionDeclinedException.
		/// </summary>
		public bool Initialize(string id)
		{
			return Channel.Initialize(id);
		}

		public void ItIsMe(ClientInfo clientInfo)
		{
			Channel.ItIsMe(clientInfo);
		}

		public TicketContract GetTicket(string id)
		{
			return Channel.GetTicket(id);
		}

		public void GetNextRandomTicket(ClientInfo clientInfo)
		{
			Channel.GetNextRandomTicket(clientInfo);
		}

		public TicketContract GetBonusTicket(string id)
		{
			return Channel.GetBonusTicket(id);
		}

		/// <summary>
		/// SrvClient fills isBonus from LessonUtility.TryAgain and sends the answers as an array.
		/// </summary>
		public void SendUserAnswer(string id, bool isBonus, System.Collections.Generic.IEnumerable<AnswerContract> answers)
		{
			Channel.SendUserAnswer(id, isBonus, answers);
		}

		public void SendActiveBonusBlock(string id, System.Collections.Generic.List<int> blocks)
		{
			Channel.SendActiveBonusBlock(id, blocks);
		}

		public void SendClientStatus(string id, ClientTestiongStatus status)
		{
			Channel.SendClientStatus(id, status);
		}

		public void Reregister(string id)
		{
			Channel.Reregister(id);
		}

		public void SetViewQuestion(string id, Guid questionId, bool isBonus, bool value)
		{
			Channel.SetViewQuestion(id, questionId, isBonus, value);
		}	
		
		public TheoryChapterContract GetTheory(String id)
		{
			return Channel.GetTheory(id);
		}

		public void SetViewArticle(string id, Guid articleId, bool value)
		{
			Channel.SetViewArticle(id, articleId, value);
		}

		public void NotifyArticleRead(string id)
		{
			Channel.NotifyArticleRead(id);
		}

		public byte[] GetImage(Guid id)
		{
			return Channel.GetImage(id);
		}

		public void NotifyLearningFinished(string id, LessonKind kind)
		{
			Channel.NotifyLearningFinished(id, kind);
		}
	}
}
