// Stand-in for PlayConnect, the game's bridge to the Google Play Games leaderboard: no sign-in or
// service here, it prints each call and keeps the best score shared and how often the board was shown.
using System;

public class PlayConnect
{
    public static float bestShared = 0;
    public static int leaderboardShown = 0;

    public static void shareScore(float inScore)
    {
        bestShared = Math.Max(bestShared, inScore);
        Console.WriteLine("[Play Games] share score " + inScore);
    }

    public static void showLeaderboard()
    {
        leaderboardShown++;
        Console.WriteLine("[Play Games] leaderboard");
    }
}
