// Stand-in for the game's server: the console program that starts it on 127.0.0.1.
using System;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// dotnet run --project stubs/GameServer -- [httpPort] [mqttPort] [level]: serves until Ctrl+C or
    /// until standard input closes; new players start at the level (1).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            int httpPort = 8080;
            int mqttPort = 1883;
            int level = 1;
            if (args.Length > 3 || args.Length > 0 && !int.TryParse(args[0], out httpPort) || args.Length > 1 && !int.TryParse(args[1], out mqttPort)
                || args.Length > 2 && !int.TryParse(args[2], out level))
            {
                Console.Error.WriteLine("usage: GameServer [httpPort (8080; 0 = any free)] [mqttPort (1883; 0 = any free)] [level of new players (1)]");
                return 2;
            }
            using (Server server = new Server { Log = Console.Out })
            {
                server.Start(httpPort, mqttPort);
                server.Change(state => state.startLevel = level);
                Console.WriteLine("game server stand-in: " + server.BaseUrl + "  mqtt 127.0.0.1:" + server.MqttPort);
                ManualResetEventSlim stop = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                Thread input = new Thread(() =>
                {
                    while (Console.In.ReadLine() != null)
                    {
                    }
                    stop.Set();
                });
                input.IsBackground = true;
                input.Start();
                stop.Wait();
            }
            return 0;
        }
    }
}
