using UnityEngine;

/// <summary>
/// The player's progress and the twins' saved looks, kept in PlayerPrefs so they survive a restart.
/// Every value is written as soon as it is set; loadDatas reads them back.
/// </summary>
public class GameData
{
    private static GameData m_instance;

    public static GameData Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new GameData();
            }
            return m_instance;
        }
    }

    private const string KEY_PREFIX = "GameData_";
    private const string KEY_CURRENT_LEVEL = "CurrentLevelId";
    private const string KEY_MAX_AVAILABLE = "MaxAvailableId";
    private const string KEY_TO_COMPLETE = "ToCompleteId";
    private const string KEY_COMPLETE_TIMES = "LevelCompleteTimes";
    private const string KEY_LEVEL = "Level";
    private const string KEY_DRESS_UP = "DressUpIndex";
    private const string KEY_N_LIP = "NLipIndex";
    private const string KEY_G_LIP = "GLipIndex";
    private const string KEY_N_EYE_LASH = "NEyeLashIndex";
    private const string KEY_G_EYE_LASH = "GEyeLashIndex";
    private const string KEY_N_EYE_SHADOW = "NEyeShadowIndex";
    private const string KEY_G_EYE_SHADOW = "GEyeShadowIndex";
    private const string KEY_N_EYE_BROW = "NEyeBrowIndex";
    private const string KEY_G_EYE_BROW = "GEyeBrowIndex";
    private const string KEY_N_MAKE_UP = "NMakeUpIndex";
    private const string KEY_G_MAKE_UP = "GMakeUpIndex";

    private const int MAX_LEVEL_NUM = 5;

    // Values of a new game; initGameData writes them on the first run.
    private int m_currentLevelId = 0;
    private int m_maxAvailableId = 0;
    private int m_toCompleteId = 0;
    private int m_levelCompleteTimes = 0;
    // Completion value of each stage, index 0 for stage 1; 0 means not complete.
    private int[] m_levelComplete = new int[MAX_LEVEL_NUM];
    private int m_dressUpIndex = 0;
    // Makeup texture indices; -1 means none.
    private int m_nLipIndex = -1;
    private int m_gLipIndex = -1;
    private int m_nEyeLashIndex = -1;
    private int m_gEyeLashIndex = -1;
    private int m_nEyeShadowIndex = -1;
    private int m_gEyeShadowIndex = -1;
    private int m_nEyeBrowIndex = -1;
    private int m_gEyeBrowIndex = -1;
    private int m_nMakeUpIndex = -1;
    private int m_gMakeUpIndex = -1;

    // True until loadDatas finds a saved value.
    private bool m_isFirstRun = true;

    /// <summary>
    /// Reads every saved value; a value never saved keeps its new-game default.
    /// </summary>
    public void loadDatas()
    {
        m_isFirstRun = true;

        m_currentLevelId = loadInt(KEY_CURRENT_LEVEL, 0);
        m_maxAvailableId = loadInt(KEY_MAX_AVAILABLE, 0);
        m_toCompleteId = loadInt(KEY_TO_COMPLETE, 0);
        m_levelCompleteTimes = loadInt(KEY_COMPLETE_TIMES, 0);
        for (int i = 0; i < MAX_LEVEL_NUM; i++)
        {
            m_levelComplete[i] = loadInt(KEY_LEVEL + (i + 1), 0);
        }

        m_dressUpIndex = loadInt(KEY_DRESS_UP, 0);
        m_nLipIndex = loadInt(KEY_N_LIP, -1);
        m_gLipIndex = loadInt(KEY_G_LIP, -1);
        m_nEyeLashIndex = loadInt(KEY_N_EYE_LASH, -1);
        m_gEyeLashIndex = loadInt(KEY_G_EYE_LASH, -1);
        m_nEyeShadowIndex = loadInt(KEY_N_EYE_SHADOW, -1);
        m_gEyeShadowIndex = loadInt(KEY_G_EYE_SHADOW, -1);
        m_nEyeBrowIndex = loadInt(KEY_N_EYE_BROW, -1);
        m_gEyeBrowIndex = loadInt(KEY_G_EYE_BROW, -1);
        m_nMakeUpIndex = loadInt(KEY_N_MAKE_UP, -1);
        m_gMakeUpIndex = loadInt(KEY_G_MAKE_UP, -1);
    }

    /// <summary>
    /// True when the last loadDatas found nothing saved.
    /// </summary>
    public bool isFirstRun()
    {
        return m_isFirstRun;
    }

    /// <summary>
    /// Writes the values of a new game, so the next start is no longer a first run.
    /// </summary>
    public void initGameData()
    {
        CurrentLevelId = 0;
        setMaxAvailableId(0);
        ToCompleteId = 0;
        m_levelCompleteTimes = 0;
        saveInt(KEY_COMPLETE_TIMES, m_levelCompleteTimes);
        for (int i = 0; i < MAX_LEVEL_NUM; i++)
        {
            m_levelComplete[i] = 0;
            saveInt(KEY_LEVEL + (i + 1), 0);
        }

        DressUpIndex = (int)MapGirlsController.ClothType.Daily;
        NLipIndex = -1;
        GLipIndex = -1;
        NEyeLashIndex = -1;
        GEyeLashIndex = -1;
        NEyeShadowIndex = -1;
        GEyeShadowIndex = -1;
        NEyeBrowIndex = -1;
        GEyeBrowIndex = -1;
        NMakeUpIndex = -1;
        GMakeUpIndex = -1;

        m_isFirstRun = false;
    }

    /// <summary>
    /// The stage being played: -1 on the home page, 1 to 5 once a stage is picked on the map.
    /// </summary>
    public int CurrentLevelId
    {
        get { return m_currentLevelId; }
        set
        {
            m_currentLevelId = value;
            saveInt(KEY_CURRENT_LEVEL, value);
        }
    }

    /// <summary>
    /// The highest unlocked stage; 0 before the intro story unlocks stage 1.
    /// </summary>
    public int MaxAvailableId
    {
        get { return m_maxAvailableId; }
    }

    public void setMaxAvailableId(int levelId)
    {
        m_maxAvailableId = levelId;
        saveInt(KEY_MAX_AVAILABLE, levelId);
    }

    public int MaxLevelNum
    {
        get { return MAX_LEVEL_NUM; }
    }

    /// <summary>
    /// The highest stage marked complete, 0 when none is.
    /// </summary>
    public int CurMaxCompleteLevel
    {
        get
        {
            for (int i = MAX_LEVEL_NUM - 1; i >= 0; i--)
            {
                if (m_levelComplete[i] > 0)
                {
                    return i + 1;
                }
            }
            return 0;
        }
    }

    /// <summary>
    /// The stage just finished whose story the map has not played yet; 0 when none.
    /// </summary>
    public int ToCompleteId
    {
        get { return m_toCompleteId; }
        set
        {
            m_toCompleteId = value;
            saveInt(KEY_TO_COMPLETE, value);
        }
    }

    /// <summary>
    /// How many times a stage has been marked complete. A reset does not lower it.
    /// </summary>
    public int LevelCompleteTimes
    {
        get { return m_levelCompleteTimes; }
    }

    /// <summary>
    /// Marks a stage complete and counts the completion; a value of 0 resets the stage instead.
    /// Unlocking the next stage is left to setMaxAvailableId.
    /// </summary>
    public void completeLevel(int levelId, int value = 1)
    {
        m_levelComplete[levelId - 1] = value;
        saveInt(KEY_LEVEL + levelId, value);
        if (value > 0)
        {
            m_levelCompleteTimes++;
            saveInt(KEY_COMPLETE_TIMES, m_levelCompleteTimes);
        }
    }

    /// <summary>
    /// The twins' outfit, a MapGirlsController.ClothType: 0 daily, 1 training, 2 show.
    /// </summary>
    public int DressUpIndex
    {
        get { return m_dressUpIndex; }
        set
        {
            m_dressUpIndex = value;
            saveInt(KEY_DRESS_UP, value);
        }
    }

    public int NLipIndex
    {
        get { return m_nLipIndex; }
        set
        {
            m_nLipIndex = value;
            saveInt(KEY_N_LIP, value);
        }
    }

    public int GLipIndex
    {
        get { return m_gLipIndex; }
        set
        {
            m_gLipIndex = value;
            saveInt(KEY_G_LIP, value);
        }
    }

    public int NEyeLashIndex
    {
        get { return m_nEyeLashIndex; }
        set
        {
            m_nEyeLashIndex = value;
            saveInt(KEY_N_EYE_LASH, value);
        }
    }

    public int GEyeLashIndex
    {
        get { return m_gEyeLashIndex; }
        set
        {
            m_gEyeLashIndex = value;
            saveInt(KEY_G_EYE_LASH, value);
        }
    }

    public int NEyeShadowIndex
    {
        get { return m_nEyeShadowIndex; }
        set
        {
            m_nEyeShadowIndex = value;
            saveInt(KEY_N_EYE_SHADOW, value);
        }
    }

    public int GEyeShadowIndex
    {
        get { return m_gEyeShadowIndex; }
        set
        {
            m_gEyeShadowIndex = value;
            saveInt(KEY_G_EYE_SHADOW, value);
        }
    }

    public int NEyeBrowIndex
    {
        get { return m_nEyeBrowIndex; }
        set
        {
            m_nEyeBrowIndex = value;
            saveInt(KEY_N_EYE_BROW, value);
        }
    }

    public int GEyeBrowIndex
    {
        get { return m_gEyeBrowIndex; }
        set
        {
            m_gEyeBrowIndex = value;
            saveInt(KEY_G_EYE_BROW, value);
        }
    }

    public int NMakeUpIndex
    {
        get { return m_nMakeUpIndex; }
        set
        {
            m_nMakeUpIndex = value;
            saveInt(KEY_N_MAKE_UP, value);
        }
    }

    public int GMakeUpIndex
    {
        get { return m_gMakeUpIndex; }
        set
        {
            m_gMakeUpIndex = value;
            saveInt(KEY_G_MAKE_UP, value);
        }
    }

    private int loadInt(string key, int defaultValue)
    {
        if (!PlayerPrefs.HasKey(KEY_PREFIX + key))
        {
            return defaultValue;
        }
        m_isFirstRun = false;
        return PlayerPrefs.GetInt(KEY_PREFIX + key, defaultValue);
    }

    private void saveInt(string key, int value)
    {
        PlayerPrefs.SetInt(KEY_PREFIX + key, value);
    }
}
