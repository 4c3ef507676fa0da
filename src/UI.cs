using UnityEngine;

public class UI : ZALVALIX.Singleton<UI>
{
    public GameObject cover;
    public GameObject resultPanel;
    public GameObject rewardBtn;
    public float fadeTime = 0.5f;

    /// <summary>
    /// Covers the screen, then loads the current level once the fade is over.
    /// </summary>
    public void FadeIn()
    {
        cover.SetActive(true);
        ZALVALIX.Delegate.Schedule(this, fadeTime, GameManager.instance.NextLevel);
    }

    public void FadeOut()
    {
        cover.SetActive(false);
    }

    public void DisableRewardBtn()
    {
        rewardBtn.SetActive(false);
    }

    public void ShowResult()
    {
        resultPanel.SetActive(true);
        Debug.Log("Result: level " + (Data.instance.currentLevel - 1) + " won, player reached " + Data.instance.playerReached);
    }

    /// <summary>
    /// The player's progress. It is static, so it is kept across scene loads.
    /// </summary>
    public class Data
    {
        public static Data instance = new Data();
        public int currentLevel = 1;
        public int lastLevel;
        public int winCount;
        public bool removedAds;
        public float playerReached = 100f;
    }
}
