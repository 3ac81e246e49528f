using System;

public static class FAADNetwork
{
    public static bool optedIn { get; set; } = true;
}
