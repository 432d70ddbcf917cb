// Example of the examiner's server program, which is not part of this code: it starts the exam
// service, hands each connecting workstation a ticket factory and the service an image source,
// prints what the workstations do, and stops the service when its input ends or a line is entered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Forward.Toolkit.Patterns;
using NetExamService;
using ZalteRia.WCF;

namespace NetExamServiceHost
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: NetExamServiceHost.exe ADDRESS TICKET.xml IMAGES_DIR");
                return 1;
            }

            var ticketFile = Path.GetFullPath(args[1]);
            ImageAccessServiceManager.ImageAccessService = new FolderImageAccessService(args[2]);

            NetExamClientManager.OnClientConnnect += client =>
            {
                client.TicketFactory = new LambdaFactory<TicketContract>(() => ReadTicket(ticketFile));
                client.OnClientTestingStatusChanged += (c, status) => Console.WriteLine($"{c.ID}: status {status}");
                Console.WriteLine($"{client.ID}: connected ({client.UniquePCIndentifier})");
            };
            NetExamClientManager.OnClinetDisconnect += client => Console.WriteLine($"{client.ID}: disconnected");
            NetExamClientManager.OnClientWhoIs += info => Console.WriteLine($"{info.ID}: it is me, {info.Name}");
            NetExamClientManager.OnClientUpdate += client => Console.WriteLine($"{client?.ID}: updated, {client?.Ticket?.ErrorCount} errors");
            NetExamClientManager.OnClientGetNewTicket += client => Console.WriteLine($"{client?.ID}: asks for a new ticket");

            ServiceManager.StartServices(args[0]);
            Console.WriteLine($"NetExamService open: {ServiceManager.IsOpen}; enter a line or close the input to stop.");
            Console.ReadLine();
            ServiceManager.StopServices();
            Console.WriteLine($"NetExamService open: {ServiceManager.IsOpen}");
            return 0;
        }

        /// <summary>Each call reads a fresh ticket, so every workstation answers its own copy.</summary>
        private static TicketContract ReadTicket(string path)
        {
            using (var stream = File.OpenRead(path))
                return (TicketContract)new DataContractSerializer(typeof(TicketContract)).ReadObject(stream);
        }

        /// <summary>Serves the pictures stored as IMAGES_DIR/&lt;guid&gt;.*.</summary>
        private sealed class FolderImageAccessService : IImageAccessService
        {
            private readonly string _folder;

            public FolderImageAccessService(string folder) => _folder = folder;

            public List<ImageContract> GetImages(Guid sectionId, Guid[] images)
                => images
                    .Select(id => new { id, file = Directory.EnumerateFiles(_folder, id + ".*").FirstOrDefault() })
                    .Where(x => x.file != null)
                    .Select(x => new { x.id, bytes = File.ReadAllBytes(x.file) })
                    .Select(x => new ImageContract { ImageId = x.id, SmallImage = x.bytes, LargeImage = x.bytes })
                    .ToList();
        }
    }
}
