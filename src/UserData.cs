/*
 * Holds the player's profile, where every property reads and writes through UserDataManager under
 * a fixed string key, so no value is held in the object itself. Current creates the instance
 * lazily and, when the stored Initialized flag is still false, gives the player a random name,
 * sets PpopkkiCount[0] to 84 and sets the flag. The _Int and _Bool fields take key templates with
 * a {0:00} slot for indexed values.
 */
using UnityEngine;

public class UserData
{
    /// <summary>
    /// Default for both Rolls and RollsMax until a value is stored.
    /// </summary>
    public const int RollMaxBase = 50;
    private static UserData current;

    const string KEY_INITIALIZED = "key_user_initialized";
    const string KEY_ID = "key_user_id"; //string
    const string KEY_NAME = "key_user_name"; //string 

    const string KEY_FACEBOOK_ID = "key_user_facebook_id"; //string 
    const string KEY_GOOGLE_ID = "key_user_google_id"; //string

    const string KEY_LOCALE = "key_user_locale";
    
    public const string KEY_COIN = "key_user_coin"; //int
    public const string KEY_SCORE = "key_user_score"; //int
    public const string KEY_HIGH_SCORE = "key_user_high_score"; //int
    public const string KEY_GEM = "key_user_gem"; //int

    public const string KEY_ROLLS = "key_user_rolls"; //int
    public const string KEY_ROLLS_MAX = "key_user_rolls_max";//int
    public const string KEY_ROLLS_TIME = "key_user_rolls_time";//long
    public const string KEY_ROLLS_INTERVAL = "key_user_rolls_interval"; //int
    public const string KEY_RANKING = "key_user_ranking"; //int

    public const string KEY_PVP_TOTAL = "key_user_pvp_total"; //int
    public const string KEY_PVP_WIN = "key_user_pvp"; //int

    /// <summary>
    /// A plain field, so unlike the properties it is not stored and is lost when Clear drops the
    /// instance.
    /// </summary>
    public Texture2D Image;

    public const string KEY_SESSION = "key_session"; //long

    public static UserData Current
    {
        get
        {
            if (current == null)
            {
                current = new UserData();

                if (current.Initialized == false)
                {
                    // UserData init
                    current.Name = string.Format("User{0:000000}", Random.Range(1000, 1000000));
                    current.PpopkkiCount[0] = 84;
                    current.Initialized = true;
                }
            }

            return UserData.current;
        }
    } //static instance

    public delegate void OnIntValueChanged(int value);

    public OnIntValueChanged onLevelChanged;

    /// <summary>
    /// Defaults to false when never stored, which is what lets Current run its first-time setup.
    /// </summary>
    public bool Initialized
    {
        get { return UserDataManager.GetBool(KEY_INITIALIZED, false); }
        set { UserDataManager.SetBool(KEY_INITIALIZED, value); }
    }

    public string ID
    {
        get { return UserDataManager.GetString(KEY_ID); }
        set { UserDataManager.SetString(KEY_ID, value); }
    }

        public string Name
    {
        get { return UserDataManager.GetString(KEY_NAME); }
        set { UserDataManager.SetString(KEY_NAME, value); }
    }

    public string FacebookID
    {
        get { return UserDataManager.GetString(KEY_FACEBOOK_ID); }
        set { UserDataManager.SetString(KEY_FACEBOOK_ID, value); }
    }

    public string GoogleID
    {
        get { return UserDataManager.GetString(KEY_GOOGLE_ID); }
        set { UserDataManager.SetString(KEY_GOOGLE_ID, value); }
    }

    public string Locale
    {
        get { return UserDataManager.GetString(KEY_LOCALE); }
        set { UserDataManager.SetString(KEY_LOCALE, value); }
    }

    public int Coin
    {
        get { return UserDataManager.GetInt(KEY_COIN, 0); }
        set { UserDataManager.SetInt(KEY_COIN, value); }
    }

    public int Score
    {
        get { return UserDataManager.GetInt(KEY_SCORE, 0); }
        set
        {
            // HighScore is raised before Score is stored: with HighScore 120, setting 150 makes
            // both 150, while setting 90 leaves HighScore at 120.
            if (value> HighScore)
            {
                HighScore = value;
            }
            UserDataManager.SetInt(KEY_SCORE, value);
        }
    }

    public int HighScore
    {
        get { return UserDataManager.GetInt(KEY_HIGH_SCORE, 0); }
        set
        {
            UserDataManager.SetInt(KEY_HIGH_SCORE, value);
        }
    }

    public int Gem
    {
        get { return UserDataManager.GetInt(KEY_GEM, 0); }
        set { UserDataManager.SetInt(KEY_GEM, value); }
    }

    public int Rolls
    {
        get { return UserDataManager.GetInt(KEY_ROLLS, RollMaxBase); }
        set { UserDataManager.SetInt(KEY_ROLLS, value); }
    }

    public int RollsMax
    {
        get { return UserDataManager.GetInt(KEY_ROLLS_MAX, RollMaxBase); }
        set { UserDataManager.SetInt(KEY_ROLLS_MAX, value); }
    }

    public long RollsTime
    {
        get { return UserDataManager.GetLong(KEY_ROLLS_TIME, 0); }
        set { UserDataManager.SetLong(KEY_ROLLS_TIME, value); }
    }

    public int RollsInterval
    {
        get { return UserDataManager.GetInt(KEY_ROLLS_INTERVAL, 3600); }
        set { UserDataManager.SetInt(KEY_ROLLS_INTERVAL, value); }
    }

    public int Ranking
    {
        get { return UserDataManager.GetInt(KEY_RANKING, 0); }
        set { UserDataManager.SetInt(KEY_RANKING, value); }
    }

    public int PVPTotal
    {
        get { return UserDataManager.GetInt(KEY_PVP_TOTAL, 0); }
        set { UserDataManager.SetInt(KEY_PVP_TOTAL, value); }
    }

    public int PVPWin
    {
        get { return UserDataManager.GetInt(KEY_PVP_WIN, 0); }
        set { UserDataManager.SetInt(KEY_PVP_WIN, value); }
    }

    public long Session
    {
        get { return UserDataManager.GetLong(KEY_SESSION, 0); }
        set { UserDataManager.SetLong(KEY_SESSION, value); }
    }

    public const string KEY_FRIENDS_COUNT = "key_friends_count"; //int
    /// <summary>
    /// The two-digit slot formats an index of 3 as "03", giving keys like "key_friends_03".
    /// </summary>
    public const string KEY_FRIENDS = "key_friends_{0:00}"; //int
    public UserDataManager._Int Friends = new UserDataManager._Int(UserData.KEY_FRIENDS, 0);
    public int FriendsCount
    {
        // Defaults to 1, where the score and PVP counters default to 0.
        get { return UserDataManager.GetInt(KEY_FRIENDS_COUNT, 1); }
        set { UserDataManager.SetInt(KEY_FRIENDS_COUNT, value); }
    }

    public const string KEY_PPOPKKI_COUNT = "key_ppopkki_count_{0:00}";
    public const string KEY_PPOPKKI = "key_ppopkki_{0:00}";
    public UserDataManager._Int PpopkkiCount = new UserDataManager._Int(UserData.KEY_PPOPKKI_COUNT, -1);
    public UserDataManager._Int Ppopkki = new UserDataManager._Int(UserData.KEY_PPOPKKI, -1);

    public const string KEY_TUTORIALS = "key_tutorials_{0:00}";
    public const int TUTORIAL_SINGLE = 0;
    public const int TUTORIAL_PPOPKKI = 1;
    public UserDataManager._Bool Tutorials = new UserDataManager._Bool(KEY_TUTORIALS, false);


    public const string KEY_MISSION_COMPLETE = "key_user_mission_complete_{0:00}";
    public UserDataManager._Int MissionComplete = new UserDataManager._Int(KEY_MISSION_COMPLETE, 0);

    public static void Clear()
    {
        // Stored values are untouched; only the cached instance is dropped, and because
        // Initialized stays true the next Current read skips first-time setup.
        current = null;
    }
}
