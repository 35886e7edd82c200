// Stand-in for the ad plug-in hub's ad manager: it shows no "more games" page; the host's OpenMoreGames tells the listeners that one opens.
using System;

public static class AdManager
{
    public static event Action MoreGamesOpen;

    public static void OpenMoreGames()
    {
        if (MoreGamesOpen != null)
        {
            MoreGamesOpen();
        }
    }
}
