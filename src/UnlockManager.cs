using System;
using UnityEngine;

/// <summary>
/// The bought packs and the free unlocks, kept in PlayerPrefs. The pack flags are written as soon as
/// they are set; loadData reads them back.
/// </summary>
public class UnlockManager
{
    public enum UnLockTime
    {
        /// <summary>Unlocked for good (a gift box reward).</summary>
        UnLockOnce,
        /// <summary>Unlocked for UNLOCK_IN_TIME_HOURS from the moment it is saved (a video unlock).</summary>
        UnLockInTime,
    }

    private static UnlockManager m_instance;

    public static UnlockManager instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new UnlockManager();
            }
            return m_instance;
        }
    }

    private const string KEY_FULL = "Unlock_Full";
    private const string KEY_ADS = "Unlock_Ads";
    private const string KEY_TOOLS = "Unlock_Tools";
    private const string KEY_LEVELS = "Unlock_Levels";
    private const string KEY_ID_PREFIX = "Unlock_Id_";
    private const string VALUE_ONCE = "once";
    private const double UNLOCK_IN_TIME_HOURS = 24;

    private bool m_isFullUnlocked;
    private bool m_isAdsUnlocked;
    private bool m_isToolsUnlocked;
    private bool m_isLevelsUnlocked;

    public void loadData()
    {
        m_isFullUnlocked = PlayerPrefs.GetInt(KEY_FULL, 0) == 1;
        m_isAdsUnlocked = PlayerPrefs.GetInt(KEY_ADS, 0) == 1;
        m_isToolsUnlocked = PlayerPrefs.GetInt(KEY_TOOLS, 0) == 1;
        m_isLevelsUnlocked = PlayerPrefs.GetInt(KEY_LEVELS, 0) == 1;
    }

    /// <summary>
    /// The full pack counts as owned when bought directly or when tools, levels and ads were all
    /// bought separately.
    /// </summary>
    public bool isFullUnlocked
    {
        get { return m_isFullUnlocked || (m_isToolsUnlocked && m_isLevelsUnlocked && m_isAdsUnlocked); }
        set
        {
            m_isFullUnlocked = value;
            PlayerPrefs.SetInt(KEY_FULL, value ? 1 : 0);
        }
    }

    public bool isAdsUnlocked
    {
        get { return m_isAdsUnlocked; }
        set
        {
            m_isAdsUnlocked = value;
            PlayerPrefs.SetInt(KEY_ADS, value ? 1 : 0);
        }
    }

    public bool isToolsUnlocked
    {
        get { return m_isToolsUnlocked; }
        set
        {
            m_isToolsUnlocked = value;
            PlayerPrefs.SetInt(KEY_TOOLS, value ? 1 : 0);
        }
    }

    public bool isLevelsUnlocked
    {
        get { return m_isLevelsUnlocked; }
        set
        {
            m_isLevelsUnlocked = value;
            PlayerPrefs.SetInt(KEY_LEVELS, value ? 1 : 0);
        }
    }

    /// <summary>
    /// Saves a free unlock for an id: for good, or for a time counted from now.
    /// </summary>
    public void SaveUnlock(UnLockTime unLockTime, string id)
    {
        if (unLockTime == UnLockTime.UnLockOnce)
        {
            PlayerPrefs.SetString(KEY_ID_PREFIX + id, VALUE_ONCE);
        }
        else
        {
            PlayerPrefs.SetString(KEY_ID_PREFIX + id, DateTime.UtcNow.Ticks.ToString());
        }
    }

    /// <summary>
    /// Whether a free unlock saved for this id is in force. A time unlock holds from the moment it
    /// was saved until UNLOCK_IN_TIME_HOURS later; a clock set before that moment does not count.
    /// The pack flags are not consulted.
    /// </summary>
    public bool isUnlocked(string id)
    {
        string saved = PlayerPrefs.GetString(KEY_ID_PREFIX + id, "");
        if (saved == VALUE_ONCE)
        {
            return true;
        }
        long ticks;
        if (!long.TryParse(saved, out ticks))
        {
            return false;
        }
        DateTime savedTime = new DateTime(ticks, DateTimeKind.Utc);
        DateTime now = DateTime.UtcNow;
        return now >= savedTime && now < savedTime.AddHours(UNLOCK_IN_TIME_HOURS);
    }
}
