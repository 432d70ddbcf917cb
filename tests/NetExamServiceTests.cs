/*
 * Runs the real NetExam services in-process over net.tcp and drives them through one workstation
 * channel, checking the examiner side through NetExamClientManager and the client objects it
 * holds. ServiceFixture starts the services once for the class, gives each connecting client a
 * ticket factory and serves images from an in-memory dictionary. Service state is static and lives
 * across tests, so each test takes seat numbers no other test uses and unsubscribes its handlers
 * in finally. One-way calls are awaited with WaitFor before their effect is checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Forward.Toolkit.Patterns;
using NetExamService;
using ZalteRia;
using ZalteRia.WCF;
using ZalteRia.WCF.Events;
using Xunit;
using TicketContract = ZalteRia.WCF.TicketContract;

namespace NetExam.Tests
{
    /// <summary>Starts the real services once, on a free port of the netexam-server loopback alias.</summary>
    public sealed class ServiceFixture : IDisposable
    {
        /// <summary>
        /// Image bytes by id, read by TestImages; a test that adds an entry locks on it.
        /// </summary>
        public readonly Dictionary<Guid, byte[]> Images = new Dictionary<Guid, byte[]>();

        public ServiceFixture()
        {
            // The image service and the connect hook are set up before Start, so the first client
            // already sees them.
            ImageAccessServiceManager.ImageAccessService = new TestImages(Images);
            // Every client that connects gets MakeTicket as its ticket factory, so its tickets
            // come from there.
            NetExamClientManager.OnClientConnnect += client => client.TicketFactory = new LambdaFactory<TicketContract>(MakeTicket);
            Start();
        }

        public void Start()
        {
            // Port 0 asks the system for a free port; the listener is stopped at once so the
            // services can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var address = "net.tcp://netexam-server:" + port + "/";
            // Start is also called again after StopServices, so it picks a new port and replaces
            // Service with a channel to it.
            ServiceManager.StartServices(address);
            // One workstation channel serves all the tests: Mono's net.tcp does not take many
            // sessions being opened and torn down in one process well.
            Service = new ChannelFactory<INetExamService>(SrvParams.SrvBinding, new EndpointAddress(address + SrvParams.SRV_NAME)).CreateChannel();
        }

        public INetExamService Service { get; private set; }

        /// <summary>
        /// Builds a ticket of three questions numbered 1, 2 and 6, each with answers 1 to 3 where
        /// only answer 2 is correct, using fresh ids throughout.
        /// </summary>
        public static TicketContract MakeTicket()
        {
            var ticket = new TicketContract { Id = Guid.NewGuid(), SectionId = Guid.NewGuid() };
            foreach (var num in new[] { 1, 2, 6 })
            {
                var id = Guid.NewGuid();
                var question = new QuestionContract { Id = id, Num = num, ImageId = Guid.NewGuid() };
                for (var a = 1; a <= 3; a++)
                    question.Answers.Add(new AnswerContract { Num = a, QuestionId = id, IsCorrect = a == 2 });
                ticket.Questions.Add(question);
            }
            return ticket;
        }

        /// <summary>
        /// Stops the services once all tests of the class are done.
        /// </summary>
        public void Dispose() => ServiceManager.StopServices();

        private sealed class TestImages : IImageAccessService
        {
            private readonly Dictionary<Guid, byte[]> _images;

            public TestImages(Dictionary<Guid, byte[]> images) => _images = images;

            /// <summary>
            /// Returns only the requested ids that have stored bytes, in request order; the section
            /// id is not used.
            /// </summary>
            public List<ImageContract> GetImages(Guid sectionId, Guid[] images)
                => images.Where(_images.ContainsKey).Select(x => new ImageContract { ImageId = x, LargeImage = _images[x] }).ToList();
        }
    }

    /// <summary>
    /// Run in a process of their own (trait Suite=Service): under Mono, net.tcp sessions being torn
    /// down were seen to close file handles of other tests.
    /// </summary>
    [Trait("Suite", "Service")]
    public class NetExamServiceTests : IClassFixture<ServiceFixture>
    {
        private readonly ServiceFixture _fixture;
        private readonly INetExamService _service;

        public NetExamServiceTests(ServiceFixture fixture)
        {
            _fixture = fixture;
            _service = fixture.Service;
        }

        /// <summary>Waits for a one-way call to reach the service.</summary>
        private static void WaitFor(Func<bool> condition)
        {
            // Polls up to 100 times, 50 ms apart (about 5 seconds), then checks once more so a
            // condition still false fails the test.
            for (var i = 0; i < 100 && !condition(); i++)
                Thread.Sleep(50);
            Assert.True(condition());
        }

        [Fact]
        public void RegistrationGivesSeatsInRangeOnce()
        {
            var connected = new List<string>();
            ClientConnnect onConnect = c => connected.Add(c.ID);
            NetExamClientManager.OnClientConnnect += onConnect;
            try
            {
                // Seat 1 is free, so both checks pass and the connect event fires once with its
                // id.
                Assert.True(_service.CanInitialize("1", "pc-1"));
                Assert.True(_service.Initialize("1", "pc-1"));
                Assert.Equal(new[] { "1" }, connected);
                // The seat is now taken: another workstation cannot register it, and CanInitialize
                // refuses even the same workstation.
                Assert.False(_service.Initialize("1", "pc-other"));
                Assert.False(_service.CanInitialize("1", "pc-1"));

                // 0, MAX_CONNECTIONS + 1 and a non-number are refused as seat numbers, and
                // CanInitialize rejects a blank workstation name; none of these raise the connect
                // event.
                Assert.False(_service.Initialize("0", "pc-x"));
                Assert.False(_service.Initialize((SrvParams.MAX_CONNECTIONS + 1).ToString(), "pc-x"));
                Assert.False(_service.Initialize("first", "pc-x"));
                Assert.False(_service.CanInitialize("2", " "));
                Assert.False(_service.CanInitialize("abc", "pc-2"));
                Assert.Equal(new[] { "1" }, connected);
            }
            finally
            {
                NetExamClientManager.OnClientConnnect -= onConnect;
            }
        }

        [Fact]
        public void BansBlockUntilLifted()
        {
            // A workstation ban refuses that workstation until RemovePCBan lifts it.
            NetExamClientManager.BanPC("pc-banned", TimeSpan.FromMinutes(5));
            Assert.False(_service.Initialize("3", "pc-banned"));
            NetExamClientManager.RemovePCBan("pc-banned");
            Assert.True(_service.Initialize("3", "pc-banned"));

            var client = NetExamClientManager.GetClient("3");
            // A seat ban outlives Unregister: seat 3 stays refused, even from another workstation,
            // until RemoveBan.
            NetExamClientManager.BanClient(client, TimeSpan.FromMinutes(5));
            client.Unregister();
            Assert.False(_service.Initialize("3", "pc-other"));
            NetExamClientManager.RemoveBan(client);
            Assert.True(_service.Initialize("3", "pc-other"));

            // A zero-length ban blocks nothing.
            NetExamClientManager.BanPC("pc-lifted", TimeSpan.Zero);
            Assert.True(_service.Initialize("4", "pc-lifted"));

            // An expired seat ban does not hide, nor erase, an active workstation ban.
            Assert.True(_service.Initialize("20", "pc-20"));
            var seat = NetExamClientManager.GetClient("20");
            NetExamClientManager.BanClient(seat, TimeSpan.FromMilliseconds(50));
            seat.Unregister();
            // Sleeping 100 ms lets the 50 ms seat ban run out before the workstation ban is set.
            Thread.Sleep(100);
            NetExamClientManager.BanPC("pc-evil", TimeSpan.FromMinutes(5));
            Assert.False(_service.Initialize("20", "pc-evil"));
            // Seat 21 was never banned, so this refusal comes from the workstation ban alone.
            Assert.False(_service.Initialize("21", "pc-evil"));
            NetExamClientManager.RemovePCBan("pc-evil");

            // A new ban on a workstation whose old ban ran out counts from now.
            NetExamClientManager.BanPC("pc-stale", TimeSpan.FromMilliseconds(10));
            // The old 10 ms ban is long over; had the new 500 ms ban counted from the old start,
            // it would have ended about 600 ms in, before this Initialize.
            Thread.Sleep(600);
            NetExamClientManager.BanPC("pc-stale", TimeSpan.FromMilliseconds(500));
            Assert.False(_service.Initialize("22", "pc-stale"));

            // A workstation without an identifier has no workstation ban to hold it back.
            Assert.True(_service.Initialize("23", ""));
        }

        [Fact]
        public void UnregisterFreesTheSeat()
        {
            var disconnected = new List<string>();
            ClinetDisconnect onDisconnect = c => disconnected.Add(c.ID);
            NetExamClientManager.OnClinetDisconnect += onDisconnect;
            try
            {
                Assert.True(_service.Initialize("5", "pc-5"));
                // Unregister is one-way, so the test waits for the disconnect event before
                // checking that seat 5 is gone and can be taken again.
                _service.Unregister("5");
                WaitFor(() => disconnected.Contains("5"));
                Assert.Null(NetExamClientManager.GetClient("5"));
                Assert.True(_service.Initialize("5", "pc-5"));
            }
            finally
            {
                NetExamClientManager.OnClinetDisconnect -= onDisconnect;
            }
        }

        [Fact]
        public void TicketAnswersReachTheExaminer()
        {
            Assert.True(_service.Initialize("6", "pc-6"));
            var updates = new List<NetExamService.NetExamClient>();
            ClientUpdate onUpdate = c => updates.Add(c);
            NetExamClientManager.OnClientUpdate += onUpdate;
            try
            {
                // The ticket has three questions, and the examiner's client holds the same ticket
                // with all three counted as errors before any answer.
                var ticket = _service.GetTicket("6");
                Assert.Equal(3, ticket.Questions.Count);
                var client = NetExamClientManager.GetClient("6");
                Assert.Equal(ticket.Id, client.Ticket.Id);
                Assert.Equal(3, client.Ticket.ErrorCount);

                var question = ticket.Questions[0];
                // Choosing the correct answer 2 for the first question brings the error count from
                // 3 to 2, and the update event carries the same client object.
                _service.SendUserAnswer("6", false, new[] { new AnswerContract { QuestionId = question.Id, Num = 2, IsUserSelected = true } });
                WaitFor(() => updates.Count == 1);
                Assert.Same(client, updates[0]);
                Assert.Equal(2, client.Ticket.ErrorCount);

                _service.SetViewQuestion("6", question.Id, false, true);
                // SetViewQuestion is one-way too; it must mark the first question as the one being
                // viewed.
                WaitFor(() => client.Ticket.Questions[0].IsViewNow);
                // An unknown seat gets no ticket.
                Assert.Null(_service.GetTicket("unknown"));
            }
            finally
            {
                NetExamClientManager.OnClientUpdate -= onUpdate;
            }
        }

        [Fact]
        public void ExplicitTicketAsksTheExaminerForANewOne()
        {
            Assert.True(_service.Initialize("7", "pc-7"));
            var client = NetExamClientManager.GetClient("7");
            var requested = 0;
            client.TicketRequest = () => requested++;
            // Asking for an explicit ticket lets one GetTicket through; the next returns null, and
            // the examiner's TicketRequest runs once in all.
            client.RequestDataApprovement(new ClientInfo { ID = "7", ExplicitTicket = true });

            Assert.NotNull(_service.GetTicket("7"));
            Assert.Null(_service.GetTicket("7"));
            Assert.Equal(1, requested);
        }

        [Fact]
        public void BonusTicketFollowsTheChosenBlocks()
        {
            Assert.True(_service.Initialize("8", "pc-8"));
            // The bonus ticket is kept on the client, and there are no active blocks before the
            // workstation sends any.
            var bonus = _service.GetBonusTicket("8");
            var client = NetExamClientManager.GetClient("8");
            Assert.Equal(bonus.Id, client.TicketBonus.Id);
            Assert.Null(client.TicketActiveBlocks);

            _service.SendActiveBonusBlock("8", new List<int> { 1 });
            WaitFor(() => client.Blocks != null);
            // Block 1 takes questions 1 and 2 of the bonus ticket but not 6.
            Assert.Equal(new[] { 1, 2 }, client.TicketActiveBlocks.Select(q => q.Num));
            var forLesson = client.TicketActiveBlocksForLesson;
            // The lesson view lists numbers 1 to 20: question 2 at index 1 is the bonus one, while
            // number 3 at index 2 is a filler with an empty id.
            Assert.Equal(Enumerable.Range(1, 20), forLesson.Select(q => q.Num));
            Assert.Equal(bonus.Questions[1].Id, forLesson[1].Id);
            Assert.Equal(Guid.Empty, forLesson[2].Id);

            // Passing true sends the answer to the bonus ticket: a correct answer to its question
            // 6 lowers the bonus errors from 3 to 2.
            _service.SendUserAnswer("8", true, new[] { new AnswerContract { QuestionId = bonus.Questions[2].Id, Num = 2, IsUserSelected = true } });
            WaitFor(() => client.TicketBonus.ErrorCount == 2);
        }

        [Fact]
        public void StatusChangesRaiseTheirEvents()
        {
            Assert.True(_service.Initialize("9", "pc-9"));
            var client = NetExamClientManager.GetClient("9");
            var statuses = new List<ClientTestingStatus>();
            var broadcast = new List<string>();
            client.OnClientTestingStatusChanged += (c, s) => statuses.Add(s);
            ClientTestingStatusChanged onBroadcast = (c, s) => broadcast.Add(c.ID + ":" + s);
            NetExamService.NetExamClient.BroadcastClientTestingStatusChanged += onBroadcast;
            try
            {
                // The client is not interacting before its first status report.
                Assert.False(client.IsInteracting);
                _service.SendClientStatus("9", ClientTestingStatus.ProcessingTicket);
                WaitFor(() => statuses.Count == 1);
                Assert.Equal(ClientTestingStatus.ProcessingTicket, client.ClientTestingStatus);
                Assert.True(client.IsInteracting);
                // A status change raises the client's own event and the static broadcast, and
                // makes IsInteracting true.
                Assert.Contains("9:ProcessingTicket", broadcast);

                _service.SendClientStatus("9", ClientTestingStatus.ProcessingTicket);
                _service.Ping();
                // Reporting the same status again must add no second event; Ping makes one more
                // call before the count is checked.
                Assert.Single(statuses);
            }
            finally
            {
                NetExamService.NetExamClient.BroadcastClientTestingStatusChanged -= onBroadcast;
            }
        }

        [Fact]
        public void ExaminerCommandsAreDeliveredOnce()
        {
            Assert.True(_service.Initialize("10", "pc-10"));
            var client = NetExamClientManager.GetClient("10");
            client.UpdateTimeout(TimeSpan.FromMinutes(1));
            // The second timeout replaces the first, so GetEvents holds one UpdateTimerEvent of 20
            // minutes.
            client.UpdateTimeout(TimeSpan.FromMinutes(20));
            client.RequestDataApprovement(new ClientInfo { ID = "10", Name = "Ivanov" });
            client.RequestStopExam(true);
            client.NotifySessionFinished();
            // The repeated session-finished notice is queued only once, giving four events in all.
            client.NotifySessionFinished();

            var events = _service.GetEvents("10");
            Assert.Equal(4, events.Length);
            Assert.Equal(TimeSpan.FromMinutes(20), events.OfType<UpdateTimerEvent>().Single().Timeout);
            Assert.Equal("Ivanov", events.OfType<AssignStudentEvent>().Single().Student.Name);
            Assert.True(events.OfType<InterruptExamEvent>().Single().Force);
            Assert.Single(events.OfType<SessionFinishedEvent>());
            // GetEvents empties the queue, so a second call returns nothing; an unknown seat also
            // gets an empty array.
            Assert.Empty(_service.GetEvents("10"));
            Assert.Empty(_service.GetEvents("unknown"));
        }

        [Fact]
        public void ShutdownCommandsFreeTheSeat()
        {
            Assert.True(_service.Initialize("11", "pc-11"));
            NetExamClientManager.GetClient("11").RequestShutdownPC();
            // Two shutdown requests give one SwitchPCOffEvent, and once the events are fetched the
            // seat is no longer registered, so it can be taken again.
            NetExamClientManager.GetClient("11").RequestShutdownPC();
            Assert.IsType<SwitchPCOffEvent>(Assert.Single(_service.GetEvents("11")));
            Assert.Null(NetExamClientManager.GetClient("11"));

            Assert.True(_service.Initialize("11", "pc-11"));
            // Closing the client application likewise frees the seat.
            NetExamClientManager.GetClient("11").RequestShutdown();
            Assert.IsType<CloseClientAppEvent>(Assert.Single(_service.GetEvents("11")));
            Assert.Null(NetExamClientManager.GetClient("11"));
        }

        [Fact]
        public void WorkstationCallsReachTheExaminer()
        {
            Assert.True(_service.Initialize("12", "pc-12"));
            var client = NetExamClientManager.GetClient("12");
            var calls = new List<string>();
            ClientWhoIs onWhoIs = info => calls.Add("who:" + info.Name);
            ClientGetNewTicket onNewTicket = c => calls.Add("new:" + c.ID);
            client.ResetTimeoutRequest += (s, e) => calls.Add("reset");
            NetExamClientManager.OnClientWhoIs += onWhoIs;
            NetExamClientManager.OnClientGetNewTicket += onNewTicket;
            try
            {
                // Each call is one-way and raises its own examiner event in call order: ItIsMe the
                // who-is event, Reregister the new-ticket event and ResetTimer the client's reset
                // request.
                _service.ItIsMe(new ClientInfo { ID = "12", Name = "Petrov" });
                _service.Reregister("12");
                _service.ResetTimer("12");
                WaitFor(() => calls.Count == 3);
                Assert.Equal(new[] { "who:Petrov", "new:12", "reset" }, calls);
            }
            finally
            {
                NetExamClientManager.OnClientWhoIs -= onWhoIs;
                NetExamClientManager.OnClientGetNewTicket -= onNewTicket;
            }
        }

        [Fact]
        public void ImagesComeFromTheImageAccessService()
        {
            Assert.True(_service.Initialize("13", "pc-13"));
            var ticket = _service.GetTicket("13");
            var imageId = ticket.Questions[0].ImageId;
            // Locked because the services read this dictionary through TestImages.
            lock (_fixture.Images)
                _fixture.Images[imageId] = new byte[] { 1, 2, 3 };

            // The hashes are the image ids of the ticket's questions, in order.
            Assert.Equal(ticket.Questions.Select(q => q.ImageId), _service.GetImagesHashes("13", false));
            // Only the first question's image has bytes stored, so GetImages returns just that
            // one, and GetImagesByHash drops the random unknown id.
            Assert.Equal(new byte[] { 1, 2, 3 }, Assert.Single(_service.GetImages(ticket.SectionId, "13", false)).LargeImage);
            Assert.Equal(imageId, Assert.Single(_service.GetImagesByHash(ticket.SectionId, new[] { imageId, Guid.NewGuid() })).ImageId);
            // An empty id list and an unknown seat both give empty results.
            Assert.Empty(_service.GetImage(ticket.SectionId, new Guid[0], false));
            Assert.Empty(_service.GetImagesHashes("unknown", false));
        }

        [Fact]
        public void ServicesStopAndStartAgain()
        {
            Assert.True(ServiceManager.IsOpen);
            // After StopServices the fixture starts the services again on a new port, and the new
            // channel must answer; later tests use that channel.
            ServiceManager.StopServices();
            Assert.False(ServiceManager.IsOpen);
            _fixture.Start();
            Assert.True(ServiceManager.IsOpen);
            Assert.True(_fixture.Service.CanInitialize("14", "pc-14"));
        }
    }
}
