// Console start of the game-server stand-in: listens on 127.0.0.1 and prints the host map that points the game at it.
using System;
using System.Linq;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string Arg(string name, string fallback) => args.Select(a => a.TrimStart('-')).Where(a => a.StartsWith(name + "=")).Select(a => a.Substring(name.Length + 1)).DefaultIfEmpty(fallback).First();
            using var server = new Server().Start(int.Parse(Arg("port", "8080")), int.Parse(Arg("stats", "8044")));
            Console.WriteLine("Game server stand-in on 127.0.0.1:" + server.Port + ", statistics on UDP " + server.StatsPort + ". Start the game with:");
            Console.WriteLine("GAME_HOSTMAP=\"" + server.HostMapSetting + "\"");
            // The operator's grant, typed here: "bonus <uid> <rewardType> <amount> [name]" (e.g. "bonus 100500 ITEM 1 HydraulicServoAmplifier");
            // the player gets it with the next sign-in or ping.
            for (string line; (line = Console.ReadLine()) != null;)
            {
                var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (w.Length >= 4 && w[0] == "bonus") { server.GrantBonus(w[1], "ONE_TIME", w[2], int.Parse(w[3]), w.Length > 4 ? w[4] : ""); Console.WriteLine("granted: " + line); }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
