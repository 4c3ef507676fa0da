/*
 * Runs the level flow: start-up, victory, ads, rating requests and loading the next level scene.
 * It reads and writes counters on UI.Data.instance and limits from GameConfig. On the first Start
 * in the process, the static isFirstTime flag makes it call Restart and stop. Later starts cache
 * the victory effect, choose playingLevel and may request a rating. Victory runs once per scene
 * because of isVictory: it advances currentLevel and schedules UI.instance.ShowResult one second
 * later. NextLevel then loads the scene named after the new level.
 */
using System.Collections;
using System.Collections.Generic;
using ZALVALIX;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : ZALVALIX.Singleton<GameManager>
{
    /// <summary>
    /// As a static field this survives scene loads, so only the first Start in the process takes
    /// the early-return path.
    /// </summary>
    public static bool isFirstTime = true;
    private bool TestMode
    {
        get
        {
            return false;
        }
    }

    private ParticleSystem victoryEffect;
    private Obi.ObiParticleRenderer emitter;
    private int playingLevel;

    /// <summary>
    /// Static, so the ad counter carries over when scenes reload.
    /// </summary>
    private static int adsCount;
    private bool isVictory;
 
    private IEnumerator Start()
    {
        if(isFirstTime && !TestMode)
        {
            isFirstTime = false;
            Restart();
            yield break;
        }

        victoryEffect = GetComponentInChildren<ParticleSystem>();
        // Once currentLevel reaches maxLevel, the level played is lastLevel, which is the random
        // pick made in Victory. Example: with maxLevel 60 and currentLevel 60, lastLevel is used.
        playingLevel = UI.Data.instance.currentLevel < GameConfig.instance.data.maxLevel ? UI.Data.instance.currentLevel : UI.Data.instance.lastLevel;

        // The wait uses real time, so timeScale does not affect it.
        yield return new WaitForSecondsRealtime(0.05f);

        if(NeedRequestRating)
        {
            SocialManager.instance.RequestRating();
            // Subtracting rateCycle instead of resetting keeps the cycle going. Example: rateLevel
            // 5, rateCycle 3, winCount 5 becomes 2, so the next request comes after three more
            // wins.
            UI.Data.instance.winCount -= GameConfig.instance.data.rateCycle;
        }
    }

    public bool NeedRequestRating
    {
        get
        {
            return UI.Data.instance.winCount >= GameConfig.instance.data.rateLevel && UI.Data.instance.currentLevel < GameConfig.instance.data.maxLevel;
        }
    }

    private void ShowAds()
    {
        // No ads are shown if ads were removed or the player is below level rateLevel.
        if(UI.Data.instance.removedAds || UI.Data.instance.currentLevel < GameConfig.instance.data.rateLevel)
            return;
        // Each counted win adds 1 below level 30 and 2 from level 30 on. The ad appears on the win
        // after the counter reaches adsFrequency, and the counter then resets. Example:
        // adsFrequency 4 at level 10 shows an ad on every fifth win.
        if(adsCount >= GameConfig.instance.data.adsFrequency)
        {
            adsCount = 0;
            Monetization.Show(AdType.INTERSTITIAL);
        }
        else
        {
            if(UI.Data.instance.currentLevel < 30)
                adsCount++;
            else
                adsCount+=2;
        }
    }

    void CalculateReachedPlayer()
    {
        // Lerp clamps t to 0..1, so from level 10 on the full random value from 0.1 to 2 applies,
        // while level 5 gets half of it. From level 50 only the second random term is subtracted.
        // The result is then bounded by 0.01 and float.MaxValue.
        float count = Mathf.Lerp(0, Random.Range(0.1f, 2f), UI.Data.instance.currentLevel / 10f);
        if(UI.Data.instance.currentLevel >= 50)
            count = 0;
        UI.Data.instance.playerReached -= count + Random.Range(0.01f, 1f);
        UI.Data.instance.playerReached = Float.clamp(UI.Data.instance.playerReached, 0.01f, float.MaxValue);
    }

    public void Victory(bool isSkipped = false)
    {
        if(isVictory)
            return;
        
        // Input is switched off so the maze cannot be rotated after a win.
        InputManager.instance.enabled = false;

        UI.instance.DisableRewardBtn();
        CalculateReachedPlayer();
        isVictory = true;
        victoryEffect.Play();
        Handheld.Vibrate();
        // currentLevel is incremented before the last-level check below and before NextLevel reads
        // it.
        UI.Data.instance.currentLevel++;

        // Skipped levels count toward neither the rating cycle nor the ad counter.
        if(!isSkipped)
        {
            UI.Data.instance.winCount++;
            
            ShowAds();
        }

        // Example with maxLevel 60: once currentLevel reaches 59, a lastLevel from 30 to 59 is
        // drawn (integer Random.Range excludes the max) that differs from playingLevel. The loop
        // needs the range to hold some value other than playingLevel.
        if(UI.Data.instance.currentLevel + 1 >= GameConfig.instance.data.maxLevel) // If win last level -> set to random level
        {
            int level;
            do
            {
                level = Random.Range(30, GameConfig.instance.data.maxLevel);
            } while(level == playingLevel);
            UI.Data.instance.lastLevel = level;
        }

        ZALVALIX.Delegate.Schedule(this, 1f, UI.instance.ShowResult);
    }

    public void NextLevel()
    {
        if(UI.Data.instance.currentLevel < GameConfig.instance.data.maxLevel)
        {
            Debug.Log("Current level: " + UI.Data.instance.currentLevel);
            // Scene names follow the pattern "Level_" plus the level number.
            SceneManager.LoadScene("Level_" + UI.Data.instance.currentLevel);
        }
        else
        {
            Debug.Log("Load last level");
            SceneManager.LoadScene("Level_" + UI.Data.instance.lastLevel);
        }
    }

    public void Restart()
    {
        UI.instance.FadeIn();
    }
}
