/// <summary>
/// Shop tables and the shop's kept values.
/// </summary>
public static class AppData
{
    // Index 0 is the free video pack; the others are the store packs.
    public static int[] COIN_AMOUNT = new int[] { 100, 1000, 5000, 12000 };
    /// <summary>
    /// Read together with COIN_AMOUNT by index: index 2 buys 5000 coins for 3.99, and the free pack
    /// has price 0.
    /// </summary>
    public static float[] COIN_PRICE = new float[] { 0f, 0.99f, 3.99f, 7.99f };

    // Four gift kinds, as UIShopGift's tracking tables.
    public static string[] GIFT_NAME = new string[] { "Daily box", "Normal box", "Rare box", "Unique box" };
    /// <summary>
    /// GIFT_PRICE, GIFT_TIME and FREE_GIFT_TIME_INTERVAL follow GIFT_NAME by index. The Rare box at
    /// index 2 costs 2000 and has the times 3600 and 43200.
    /// </summary>
    public static int[] GIFT_PRICE = new int[] { 0, 500, 2000, 5000 };
    public static long[] GIFT_TIME = new long[] { 60, 600, 3600, 14400 };
    public static long[] FREE_GIFT_TIME_INTERVAL = new long[] { 3600, 14400, 43200, 86400 };

    const string KEY_LAST_FREE_COIN_TIME = "key_last_free_coin_time";
    const string KEY_FREE_COIN_COUNT = "key_free_coin_count";

    /// <summary>
    /// GiftSlot[3] reads the key key_gift_slot_03 and gives -1 while unset. The two long tables
    /// below keep their values as strings through SetLong.
    /// </summary>
    public static UserDataManager._Int GiftSlot = new UserDataManager._Int("key_gift_slot_{0:00}", -1);
    public static UserDataManager._Long GiftTime = new UserDataManager._Long("key_gift_time_{0:00}", 0);
    public static UserDataManager._Long LastFreeGiftTime = new UserDataManager._Long("key_last_free_gift_time_{0:00}", 0);

    public static long LastFreeCoinTime
    {
        get { return UserDataManager.GetLong(KEY_LAST_FREE_COIN_TIME); }
        set { UserDataManager.SetLong(KEY_LAST_FREE_COIN_TIME, value); }
    }

    public static int FreeCoinCount
    {
        get { return UserDataManager.GetInt(KEY_FREE_COIN_COUNT); }
        set { UserDataManager.SetInt(KEY_FREE_COIN_COUNT, value); }
    }
}
