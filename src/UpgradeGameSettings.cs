/// <summary>
/// Server-mapped settings for three upgrades, jump, jetpack and offline earnings, each with its own
/// nested type. Every ServerObjectBase subclass registers its fields in AddMappings using a key
/// equal to the field name, a getter lambda for that field, and false as the third argument. Nested
/// settings such as Cost and the notification array are mapped as whole typed values, so the
/// mappings follow the same tree as the nested classes.
/// </summary>
[System.Serializable]
public class UpgradeGameSettings : KWServer.Requests.ServerObjectBase
{
    public JumpUpgrade jump;
    public Jetpack jetpack;
    public Offline offline;

    protected override void AddMappings()
    {
        AddMapping<JumpUpgrade>("jump", () => jump, false);
        AddMapping<Jetpack>("jetpack", () => jetpack, false);
        AddMapping<Offline>("offline", () => offline, false);
    }

    /// <summary>
    /// Cost parameters, a starting cost and a multiplier, that are embedded in each of the three
    /// upgrade types.
    /// </summary>
    [System.Serializable]
    public class Cost : KWServer.Requests.ServerObjectBase
    {
        public int startingCost;
        public float costMultiplier;
        
        protected override void AddMappings()
        {
            AddMapping<int>("startingCost", () => startingCost, false);
            AddMapping<float>("costMultiplier", () => costMultiplier, false);
        }
    }
    
    [System.Serializable]
    public class JumpUpgrade : KWServer.Requests.ServerObjectBase
    {
        /// <summary>
        /// timesShownCantAffordUntilFree appears in all three upgrade types, and each one maps it
        /// under the same key.
        /// </summary>
        public int timesShownCantAffordUntilFree;
        public float jumpForceStartingValue;
        public float jumpForceMultiplier;
        public int maxLevel;
        public Cost cost;

        protected override void AddMappings()
        {
            AddMapping<float>("jumpForceStartingValue", () => jumpForceStartingValue, false);
            AddMapping<float>("jumpForceMultiplier", () => jumpForceMultiplier, false);
            AddMapping<int>("timesShownCantAffordUntilFree", () => timesShownCantAffordUntilFree, false);
            AddMapping<Cost>("cost", () => cost, false);
            AddMapping<int>("maxLevel", () => maxLevel, false);
        }
    }

    [System.Serializable]
    public class Jetpack : KWServer.Requests.ServerObjectBase
    {
        public int timesShownCantAffordUntilFree;
        public Cost cost;
        public float startingFuel;
        public float fuelMultiplier;
        public float thrustForce;
        public long jetpackBoostTime;
        public float jetpackBoostForceMultiplier;
        public float jetpackBoostForceStartingValue;
        public float jetpackBoostForceForwardMultiplier;
        public int maxLevel;

        protected override void AddMappings()
        {
            AddMapping<int>("timesShownCantAffordUntilFree", () => timesShownCantAffordUntilFree, false);
            AddMapping<Cost>("cost", () => cost, false);
            AddMapping<float>("startingFuel", () => startingFuel, false);
            AddMapping<float>("fuelMultiplier", () => fuelMultiplier, false);
            // jetpackBoostTime is mapped as long; in every mapping here the type argument matches
            // the declared type of its field.
            AddMapping<long>("jetpackBoostTime", () => jetpackBoostTime, false);
            AddMapping<float>("thrustForce", () => thrustForce, false);
            AddMapping<float>("jetpackBoostForceMultiplier", () => jetpackBoostForceMultiplier, false);
            AddMapping<float>("jetpackBoostForceStartingValue", () => jetpackBoostForceStartingValue, false);
            AddMapping<float>("jetpackBoostForceForwardMultiplier", () => jetpackBoostForceForwardMultiplier, false);
            AddMapping<int>("maxLevel", () => maxLevel, false);
        }
    }

    [System.Serializable]
    public class OfflineNotifications : KWServer.Requests.ServerObjectBase
    {
        /// <summary>
        /// Each notification holds a delay as a long count of milliseconds, plus its title and
        /// message text.
        /// </summary>
        public long timeInMilliSeconds;
        public string title;
        public string message;

        protected override void AddMappings()
        {
	        AddMapping<long>("timeInMilliSeconds", () => timeInMilliSeconds, false);
	        AddMapping<string>("title", () => title, false);
	        AddMapping<string>("message", () => message, false);
        }
    }

    [System.Serializable]
	public class Offline : KWServer.Requests.ServerObjectBase
	{
	    public int timesShownCantAffordUntilFree;
		public int offlineEarningsStart;
		public float offlineEarningsMultiplier;
		/// <summary>
		/// minTimeAway and maxTimeAway are declared as long, like the long time fields in the
		/// jetpack and notification types.
		/// </summary>
		public long minTimeAway;
		public long maxTimeAway;
		public Cost cost;
		public OfflineNotifications[] notifications;

		protected override void AddMappings()
		{
		    AddMapping<int>("timesShownCantAffordUntilFree", () => timesShownCantAffordUntilFree, false);
		    AddMapping<Cost>("cost", () => cost, false);
			AddMapping<int>("offlineEarningsStart", () => offlineEarningsStart, false);
			AddMapping<float>("offlineEarningsMultiplier", () => offlineEarningsMultiplier, false);
			AddMapping<long>("minTimeAway", () => minTimeAway, false);
			AddMapping<long>("maxTimeAway", () => maxTimeAway, false);
			// The notifications array is mapped as one OfflineNotifications[] value, so each
			// element carries its own delay, title and message.
			AddMapping<OfflineNotifications[]>("notifications", () => notifications, false);
		}
	}
}
