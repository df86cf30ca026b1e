/*
 * Runs at startup to set the frame rate, record screen and camera sizes, and load level
 * definitions from LEVELS.json in streaming assets. It then either restores the saves or writes a
 * fresh first-play state. The daily ad counters and fortune flag reset whenever the stored date
 * text differs from today's.
 */
using UnityEngine;
using System;
using Game;

public class StaticValues : MonoBehaviour
{
    public static bool isFirstPlay;

    public const string I_IS_FIRST_PLAY = "IsFirstPlay";
    public const string S_CURRENT_DATE = "CurrentDate";

    public static float screenHeight, screenWidth; // The height and width size of an all screen (Resolution)
    public static float cameraHeight, cameraHalfHeight, cameraWidth, cameraHalfWidth; // The all sizes of a main camera
    public static GameObject mainCameraGO; // The main camera gameObject

    public static byte adsCountFortune = 10, adsCountAlive = 5;

    public static LevelsData levelsData;

    void Awake()
    {
        Application.targetFrameRate = 60;

        mainCameraGO = Camera.main.gameObject;

        screenHeight = Screen.height;
        screenWidth = Screen.width;

        // With orthographic size 5 on a 1080x1920 screen: height 10, width 10 * 0.5625 = 5.625,
        // halves 5 and 2.8125.
        cameraHeight = Camera.main.orthographicSize * 2;
        cameraWidth = cameraHeight * (screenWidth / screenHeight);
        cameraHalfHeight = cameraHeight / 2;
        cameraHalfWidth = cameraWidth / 2;

        WWW loader = new WWW(Application.streamingAssetsPath + "/LEVELS.json");
        // Spins until the request finishes, so the level data is ready before anything below uses
        // it.
        while(loader.isDone == false) { }
        levelsData = JsonUtility.FromJson<LevelsData>(loader.text);
        loader.Dispose();

        levelsData.NormalizeData();

        // Both flags come only from whether a key exists: a missing key means first play, or still
        // learning.
        isFirstPlay = !PlayerPrefs.HasKey(I_IS_FIRST_PLAY);
        Game.Game.stillLearn = !PlayerPrefs.HasKey("StillLearn");

        if (isFirstPlay == false)
        {
            // LoadAll indexes levelsData and DesignManager.Instance, so the JSON must be parsed
            // first and that instance must already be assigned.
            SaveManager.LoadAll();

            // Dates are compared as short date strings, so any change in that string, even
            // backward, triggers the reset.
            if (PlayerPrefs.GetString(S_CURRENT_DATE) != DateTime.Today.ToShortDateString())
            {
                PlayerPrefs.SetString(S_CURRENT_DATE, DateTime.Today.ToShortDateString());

                adsCountFortune = 10;
                adsCountAlive = 5;
                FortuneManager.isFortuneReady = true;

                SaveManager.SaveMain();
            }
        }
        else
        {
            PlayerPrefs.SetInt(I_IS_FIRST_PLAY, 0);

            PlayerPrefs.SetString(S_CURRENT_DATE, DateTime.Today.ToShortDateString());

            adsCountFortune = 10;
            adsCountAlive = 5;
            FortuneManager.isFortuneReady = true;
            AudioManager.soundON = true;
            ShopManager.Coins = 0;

            ShopItem.SetUsed(-1, -1, -1);

            // Set types bests times to initial
            for (int i = 0; i < levelsData.levels.Length; i++)
            {
                levelsData.levels[i].bestTime = 0;
                levelsData.levels[i].wonStars = 0;
            }
            LevelData.wonStarsCount = 0;

            // All three records are written so that each key exists for the next launch's LoadAll.
            SaveManager.SaveMain();
            SaveManager.SaveShop();
            SaveManager.SaveLevels();
        }
    }
}
