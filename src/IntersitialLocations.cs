//=====================================================================
public static class IntersitialLocations
{
    /// <summary>
    /// Location key strings shared program-wide as static fields; being non-readonly, any code can
    /// reassign them.
    /// </summary>
    public static string AFTER_CHEST_COLLECTED = "after_chest_collected";
    public static string BEFORE_MONEY_EARNED = "before_money_earned";
    public static string EARNING_COLLECT = "earning_collect";
}
