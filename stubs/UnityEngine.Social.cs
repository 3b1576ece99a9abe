// Plain stand-in, written for this project, of the Unity engine's Social API (the sign-in and
// leaderboard service). It is not a real service: Authenticate signs the local user in, ReportScore
// keeps the best score per leaderboard id, and ShowLeaderboardUI prints the boards.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }

    public static class Social
    {
        static readonly SortedDictionary<string, long> boards = new SortedDictionary<string, long>();

        public static LocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine($"Social: score {score} reported to {board}");
            if (!boards.TryGetValue(board, out long best) || score > best) boards[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Social: leaderboards");
            foreach (var board in boards) Console.WriteLine($"Leaderboard {board.Key}: {board.Value}");
        }
    }
}
