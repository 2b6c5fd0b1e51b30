/*
 * Checks the menu scene and the audio manager through Play's loading and input steps. It covers
 * saved scores shown or wiped by the menu, menu button toggles, the swaying play button, and
 * sounds played, stopped and muted by name. The audio manager's object, tagged music, is expected
 * to outlive scene loads as a single copy, so the mute test destroys kept copies first.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuAndAudioTests
{
    /// <summary>
    /// Looked up again on each use, so it is null once the game scene replaces the menu.
    /// </summary>
    static Menu menu => Find<Menu>();

    /// <summary>
    /// The text of the object's UI Text component.
    /// </summary>
    static string Shown(GameObject o) => o.GetComponent<Text>().text;

    [Fact]
    public void MenuShowsSavedScoresOnlyWhenALevelWasReached()
    {
        // With no saved high level, all four score objects stay hidden. Setting highLevel to 2
        // shows them: the last score as a bare number and the others with a label.
        PlayerPrefs.DeleteAll();
        Load(0);
        Assert.False(menu.scoreObject.activeSelf || menu.scoreObjectText.activeSelf || menu.highScoreObject.activeSelf || menu.highLevelObject.activeSelf);

        PlayerPrefs.SetInt("highLevel", 2);
        PlayerPrefs.SetInt("highScore", 7);
        PlayerPrefs.SetInt("score", 4);
        Load(0);
        Assert.True(menu.scoreObject.activeSelf && menu.scoreObjectText.activeSelf && menu.highScoreObject.activeSelf && menu.highLevelObject.activeSelf);
        Assert.Equal("4", Shown(menu.scoreObject));
        Assert.Equal("Highscore: 7", Shown(menu.highScoreObject));
        Assert.Equal("Level reached: 2", Shown(menu.highLevelObject));
    }

    [Fact]
    public void PlayLoadsTheGame()
    {
        Load(0);
        // Play needs one more step before the game scene is in place. Then the menu is gone and
        // the level 1 maze is 3 by 3.
        Step("Menu.Play");
        Step("");
        Assert.Null(menu);
        Assert.NotNull(gm);
        Assert.Equal(3, ml.mazeCells.GetLength(0));
    }

    [Fact]
    public void MenuHelpTogglesItsPanel()
    {
        Load(0);
        Step("Menu.MenuHelp");
        Assert.True(menu.menuHelpCanvas.activeSelf);
        Step("Menu.MenuHelp");
        Assert.False(menu.menuHelpCanvas.activeSelf);
    }

    [Fact]
    public void ResetAsksThenWipesOrKeeps()
    {
        PlayerPrefs.SetInt("highLevel", 3);
        PlayerPrefs.SetInt("highScore", 9);
        Load(0);
        // Reset only asks, swapping the button for the confirmation. ResetOops swaps back and
        // keeps the scores; ResetSure deletes highScore and highLevel, shows zeros and brings the
        // button back.
        Step("Menu.Reset");
        Assert.False(menu.resetButton.activeSelf);
        Assert.True(menu.resetConfirmation.activeSelf);
        Step("Menu.ResetOops");
        Assert.True(menu.resetButton.activeSelf);
        Assert.False(menu.resetConfirmation.activeSelf);
        Assert.Equal(9, PlayerPrefs.GetInt("highScore"));

        Step("Menu.Reset");
        Step("Menu.ResetSure");
        Assert.False(PlayerPrefs.HasKey("highScore") || PlayerPrefs.HasKey("highLevel"));
        Assert.Equal("Highscore: 0", Shown(menu.highScoreObject));
        Assert.Equal("Level reached: 0", Shown(menu.highLevelObject));
        Assert.True(menu.resetButton.activeSelf);
    }

    [Fact]
    public void PlayButtonSwaysADegreeAStep()
    {
        Load(0);
        var turns = new List<float>();
        // Over 30 steps each turn is one degree either way, measured with Turn so a wrap past 0
        // still counts as 1, and both directions must occur.
        for (int i = 0; i < 30; i++)
        {
            float before = menu.playButton.transform.rotation.eulerAngles.z;
            Step("");
            turns.Add(Turn(before, menu.playButton.transform.rotation.eulerAngles.z));
        }
        Assert.All(turns, t => Assert.Equal(1, System.Math.Abs(t), 3));
        Assert.Contains(1f, turns.Select(t => (float)System.Math.Round(t)));
        Assert.Contains(-1f, turns.Select(t => (float)System.Math.Round(t)));
    }

    [Fact]
    public void SoundsPlayAndStopByNameAndAnUnknownNameIsOnlyReported()
    {
        Load(0);
        // The first sound, the theme, plays from load and is stopped and started by name.
        AudioSource theme = Find<Audio>().sounds[0].source;
        Assert.True(theme.isPlaying);
        Step("Audio.Stop Theme");
        Assert.False(theme.isPlaying);
        Step("Audio.Play Theme");
        Assert.True(theme.isPlaying);

        // Console output is captured to read the report for an unknown name. It is then pointed
        // back at standard output with AutoFlush so later writes still appear, and the theme keeps
        // playing.
        var output = new StringWriter();
        System.Console.SetOut(output);
        Step("Audio.Stop Nope");
        System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        Assert.Equal("Sound Nope not found!", output.ToString().Trim());
        Assert.True(theme.isPlaying);
    }

    [Fact]
    public void MuteZeroesVolumesAndIsRestoredByTheNextAudioManager()
    {
        // Destroying the kept music objects lets Load create a new audio manager that reads the
        // saved mute value. A saved 1 means sound on: SetVol drops the volume to 0, shows volMute
        // and saves 0.
        foreach (GameObject kept in GameObject.FindGameObjectsWithTag("music")) Object.Destroy(kept);
        PlayerPrefs.SetInt("mute", 1);
        Load(0);
        Audio audio = Find<Audio>();
        Step("Audio.SetVol");
        Assert.Equal(0, audio.sounds[0].source.volume);
        Assert.Same(audio.volMute, audio.mute.GetComponent<Image>().sprite);
        Assert.Equal(0, PlayerPrefs.GetInt("mute"));

        Object.Destroy(audio.gameObject);
        // The next manager reads the saved 0 and starts muted. SetVol then restores volume 1, the
        // volOn sprite and a saved 1.
        Load(0);
        audio = Find<Audio>();
        Assert.Equal(0, audio.sounds[0].source.volume);
        Assert.Same(audio.volMute, audio.mute.GetComponent<Image>().sprite);
        Step("Audio.SetVol");
        Assert.Equal(1, audio.sounds[0].source.volume);
        Assert.Same(audio.volOn, audio.mute.GetComponent<Image>().sprite);
        Assert.Equal(1, PlayerPrefs.GetInt("mute"));
    }

    [Fact]
    public void OnlyTheFirstAudioManagerIsKept()
    {
        Load(0);
        GameObject first = Assert.Single(GameObject.FindGameObjectsWithTag("music"));
        // Going to the game and back keeps the same single music object, with its theme still
        // playing.
        Load(1);
        Load(0);
        Assert.Same(first, Assert.Single(GameObject.FindGameObjectsWithTag("music")));
        Assert.True(first.GetComponent<Audio>().sounds[0].source.isPlaying);
    }
}
