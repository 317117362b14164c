/*
 * Checks a first start in an empty data folder: loading the menu with a progression object writes
 * five save slots with their pictures and the starting preferences. A second load must then leave
 * an edited slot and the unlock list as they were. Parallel runs are turned off for the whole
 * assembly because the engine host, input, application settings and PlayerPrefs are static and
 * shared between tests.
 */
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class BuildTests
{
    [Fact]
    public void FirstStartSetsUpProgressionAndKeepsItOnTheNextLoad()
    {
        string Data = Directory.CreateTempSubdirectory().FullName;
        // PlayerPrefs reopens its file whenever persistentDataPath changes, so this fresh folder
        // starts with no preferences.
        Application.persistentDataPath = Data;
        EngineHost.SceneBuilder = Name => new GameObject("Progress").AddComponent<ProgressionScript>().DefaultBaseSprite = new Texture2D(4, 3);
        EngineHost.LoadScene("MenuScene");
        EngineHost.Step();

        for (int i = 0; i < 5; i++)
        {
            Assert.True(File.Exists(Data + "/" + i + ".Save"));
        }
        Assert.StartsWith("0;0,6\n-2;0,1\n", File.ReadAllText(Data + "/0.Save"));
        Texture2D Picture = new Texture2D(2, 2);
        Assert.True(Picture.LoadImage(File.ReadAllBytes(Data + "/0.png")));
        Assert.Equal((4, 3), (Picture.width, Picture.height));
        Assert.Equal(350, PlayerPrefs.GetInt("SP"));
        Assert.Equal("0,1,6,7,8,9,10,11,12,13,19,24,25,26,27,28,", PlayerPrefs.GetString("BlocksUnlocked"));
        Assert.Equal(1, PlayerPrefs.GetInt("LatestLevel"));

        File.WriteAllText(Data + "/1.Save", "0;0,6\n2;0,1\n");
        EngineHost.LoadScene("MenuScene");
        EngineHost.Step();
        Assert.Equal("0;0,6\n2;0,1\n", File.ReadAllText(Data + "/1.Save"));
        Assert.Equal("0,1,6,7,8,9,10,11,12,13,19,24,25,26,27,28,", PlayerPrefs.GetString("BlocksUnlocked"));
        Assert.True(FindProgression().CheckBlockUnlocked(28));
    }

    static ProgressionScript FindProgression() => Object.FindObjectOfType<ProgressionScript>();
}
