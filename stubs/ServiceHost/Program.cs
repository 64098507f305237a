// Stand-in for the shop's service host, which can't be had: the REST API the client's Managers call
// under http://{ServiceHost}:9090/api/rest/ and the push service http://{ServiceHost}:8080/send_push_message.php.
// It listens on 127.0.0.1, keeps everything in memory, stores what the client sends and answers from
// it in the JSON the client's own VO classes read. Agency accounts come from --agency arguments and
// from seed.json beside it (agencies, product categories, notices).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ServiceHost
{
    public class Program
    {
        /// <summary>
        /// ServiceHost.exe [--seed file.json] [--agency userId:password]...
        /// </summary>
        public static void Main(string[] args)
        {
            Start(args);
            Console.WriteLine("Service host stand-in on {0} and {1}", Host.REST_PREFIX, Host.PUSH_PREFIX);
            Thread.Sleep(Timeout.Infinite);
        }

        public static Host Start(string[] args)
        {
            string seed = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.json");
            var accounts = new List<string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--seed")
                    seed = args[i + 1];
                else if (args[i] == "--agency")
                    accounts.Add(args[i + 1]);
                else
                    throw new ArgumentException("unknown argument " + args[i]);
            }

            var store = new Store();
            if (File.Exists(seed))
            {
                store.Load(File.ReadAllText(seed));
            }
            foreach (string account in accounts)
            {
                string[] idPassword = account.Split(new[] { ':' }, 2);
                store.AddAgency(idPassword[0], idPassword.Length > 1 ? idPassword[1] : "");
            }

            var host = new Host(store);
            host.Start();
            return host;
        }
    }
}
