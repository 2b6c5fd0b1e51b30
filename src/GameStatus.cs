/*
 * Thin wrappers over PlayerPrefs that store the last score, high score and highest level as
 * integers, reading 0 for unsaved keys.
 */
using UnityEngine;

public class GameStatus : MonoBehaviour
{
    public void SetHighLevel(int l)
    {
        PlayerPrefs.SetInt("highLevel", l);
    }
    public void SetHighScore(int h)
    {
        PlayerPrefs.SetInt("highScore", h);
    }
    public void SetScore(int s)
    {
        PlayerPrefs.SetInt("score", s);
    }

    public int GetVal(string val)
    {
        return PlayerPrefs.GetInt(val, 0);
    }

}
