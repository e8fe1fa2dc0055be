/*
 * Holds game-wide state across scenes: whether play is active, the current map level and the map
 * seed, and loads scenes when a game starts, a level is left or the game ends. GameManager reads
 * isInActiveGame to gate its input and UI, and runs LoadNextLevel when the player exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameStateManager : MonoBehaviour
{
    public static GameStateManager instance;

    private int currentMapSeed;

    public List<MapObject> mapObjects = new List<MapObject>();

    private GameState currentGameState = GameState.MainMenu;
    public MapObject currentLevel;

    private enum GameState
    {
        MainMenu,
        GamePlay
    }

    private void Awake()
    {
        // A second instance removes only this component; its game object stays.
        if (instance != null && instance != this)
        {
            Destroy(this);
        }
        else
        {
            instance = this;
        }
    }

    private void Start()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    /// <summary>
    /// Return new, random map seed
    /// </summary>
    /// <returns></returns>
    public int GenerateNewMapSeed()
    {
        // Unity's integer Range excludes the upper bound, so seeds run from 1 to int.MaxValue - 1
        // and are never 0.
        currentMapSeed = UnityEngine.Random.Range(1, int.MaxValue);
        return currentMapSeed;
    }

    public void StartNewGame()
    {
        currentGameState = GameState.GamePlay;

        // A new game begins at the first entry of mapObjects.
        currentLevel = mapObjects[0];

        SceneManager.LoadScene(currentLevel.level.name);
    }

    public void EndGame()
    {
        currentLevel = null;
        currentGameState = GameState.MainMenu;
        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Moves to the level behind the chosen portal and opens its scene.
    /// </summary>
    /// <param name="useLeftPortal"></param>
    public IEnumerator LoadNextLevel(bool useLeftPortal)
    {
        // The portal choice picks the next map cell; a MapObject must exist there, or the lookup
        // below yields null and loading its scene fails.
        Vector2Int levelLocation = currentLevel.GetNextLevelLocation(useLeftPortal);
        // Get a reward?
        Vector2Int rewardLocation = currentLevel.rewardLocation(levelLocation);
        MapObject reward = mapObjects.Find(item => item.location == rewardLocation);

        if (reward != null)
        {
            SSTools.ShowMessage("TODO - Award: " + reward.rewardType.ToString(), SSTools.Position.bottom, SSTools.Time.threeSecond);
        }

        // Three seconds pass so the reward message shows before the scene changes.
        yield return new WaitForSeconds(3f);

        currentLevel = mapObjects.Find(item => item.location == levelLocation);

        SceneManager.LoadScene(currentLevel.level.name);
    }

    public int GetMapSeed()
    {
        // Zero means no seed yet, since generated seeds are never 0; the first call creates one.
        if (currentMapSeed == 0)
        {
            return GenerateNewMapSeed();
        }

        return currentMapSeed;
    }

    public bool isInActiveGame()
    {
        return currentGameState == GameState.GamePlay;
    }
}
