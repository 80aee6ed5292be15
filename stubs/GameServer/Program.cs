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
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
