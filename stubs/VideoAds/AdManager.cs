// Stand-in for the ad plug-in hub's ad manager: it opens no "more games" page, so MoreGamesOpen is never raised.
using System;

public static class AdManager
{
    public static event Action MoreGamesOpen;
}
