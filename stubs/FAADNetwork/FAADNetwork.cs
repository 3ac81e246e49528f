// Stand-in for the FAAD ad network's SDK: the free-offer opt-in flag, opted in until the player opts out.
public static class FAADNetwork
{
    public static bool optedIn { get; set; } = true;
}
