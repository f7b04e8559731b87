public class IAPNoAds
{
    // Whether the player has bought the removal of ads. The game holds no store, so it stays false.
    public static bool noAds;
}
