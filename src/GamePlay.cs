using System.Collections;
using UnityEngine;

/// <summary>
/// The level manager: the game's windows, where the player stands in each level and the move to
/// the next level. Levels are one-based and saved as CurrentLevel.
/// </summary>
public class GamePlay : MonoBehaviour
{
    public static GamePlay instance = null;

    public int indexLevel;

    public GameObject WinMain;
    public GameObject WinControls;
    public GameObject WinRcc;

    public Transform[] pos;

    void Awake()
    {
        instance = this;
        indexLevel = PlayerPrefs.GetInt("CurrentLevel", 1);
    }

    /// <summary>
    /// Moves the game to the next level after `time` seconds.
    /// </summary>
    public IEnumerator ILevelUp(float time)
    {
        yield return new WaitForSeconds(time);
        indexLevel++;
        PlayerPrefs.SetInt("CurrentLevel", indexLevel);
    }
}
