/*
 * Exercises the start menu driven by PickLevel. Level files in the data folder fill the level
 * buttons, each right-trigger pull acts on the button at the right hand's x position, and picking
 * a level loads VRScene with LevelHandler.NextLevel set. Further tests cover a forcelev.txt file
 * that starts a level at once and a missing data folder, which hides the buttons.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartMenuTests : SceneTest
{
    /// <summary>
    /// Buttons stand in a row at z = 5 and differ only in x, so moving the hand's x selects which
    /// button a pull acts on.
    /// </summary>
    static GameObject Button(string tag, float x)
    {
        GameObject go = new GameObject(tag + x) { tag = tag };
        go.transform.position = new Vector3(x, 0, 5);
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// A full pull for one step, then a release for one step, so each call makes one complete
    /// press.
    /// </summary>
    static void PullRightTrigger()
    {
        OVRInput.SetAxis1D(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.RTouch, 1f);
        Host.Step();
        OVRInput.SetAxis1D(OVRInput.Axis1D.SecondaryIndexTrigger, OVRInput.Controller.RTouch, 0f);
        Host.Step();
    }

    [Fact]
    public void MenuListsLevelsTakesVRSettingsAndLaunches()
    {
        File.WriteAllText(Path.Combine(DataDir, "castle.txt"), "{}");
        File.WriteAllText(Path.Combine(DataDir, "home.txt"), "{}");
        LevelHandler.WasVR = true;
        // A stored script that the menu is expected to clear on its first step.
        LevelHandler.addScript("s", "x", true);
        GameObject level0 = Button("Special", 4), level1 = Button("Special", 6), handed = Button("Switch", 0), smooth = Button("Switch", 2);
        TextMesh text0 = new GameObject("L0").AddComponent<TextMesh>(), text1 = new GameObject("L1").AddComponent<TextMesh>();
        TextMesh handedText = new GameObject("HandedText").AddComponent<TextMesh>();
        new GameObject("Menu").AddComponent<PickLevel>().Set("buttons", new List<GameObject> { level0, level1 })
            .Set("levels", new List<TextMesh> { text0, text1 }).Set("handedButton", handed).Set("handedText", handedText)
            .Set("turnSettings", new List<GameObject> { Button("Switch", 10), Button("Switch", 12), smooth })
            .Set("settingButtons", new List<GameObject> { Button("Switch", 8) });
        OVRManager.fixedFoveatedRenderingLevel = OVRManager.FixedFoveatedRenderingLevel.High;
        OVRPlayerController player = new GameObject("Player").AddComponent<OVRPlayerController>();
        GameObject once = new GameObject("Once");
        once.AddComponent<DestroyGameObject>();
        GameObject hand = new GameObject("Hand") { tag = "VR_Hand_Right" };
        Host.Step();
        Assert.Equal("", LevelHandler.getScript("s"));
        // The first button shows castle.txt, extension included, and the second button is expected
        // to be hidden.
        Assert.Equal("castle.txt", text0.text);
        Assert.False(level1.activeSelf);
        // DestroyGameObject removes its own object within the first step.
        Assert.True(once == null);
        Assert.Equal("Right Handed", handedText.text);

        PullRightTrigger();
        Assert.True(LevelHandler.flipVRHands);
        Assert.Equal("Left Handed", handedText.text);
        hand.transform.position = new Vector3(2, 0, 0);
        // The hand at x = 2 lines up with the smooth-turn button, the third turn setting. The flip
        // from the first pull also reaches the player.
        PullRightTrigger();
        Assert.True(player.flipHands && player.EnableRotation && !player.SnapRotation);
        hand.transform.position = new Vector3(8, 0, 0);
        // x = 8 is the only setting button, and it turns fixed foveated rendering from High to
        // Off.
        PullRightTrigger();
        Assert.Equal(OVRManager.FixedFoveatedRenderingLevel.Off, OVRManager.fixedFoveatedRenderingLevel);
        hand.transform.position = new Vector3(4, 0, 0);
        PullRightTrigger();
        // x = 4 is the first level button. The level name is stored without .txt.
        Assert.Equal("castle", LevelHandler.NextLevel);
        Assert.Equal("VRScene", SceneManager.GetActiveScene().name);

        new GameObject("Splash").AddComponent<GoToVRScene>().Set("m_LoadScene", "Menu");
        // GoToVRScene waits before loading: the scene is still VRScene after 170 steps and is Menu
        // by 190.
        Host.Run(170);
        Assert.Equal("VRScene", SceneManager.GetActiveScene().name);
        Host.Run(20);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ForceLevelFileStartsThatLevel()
    {
        // Only the first line of forcelev.txt is used, minus .txt, for both NextLevel and
        // EditorSaveLevel.
        File.WriteAllText(Path.Combine(DataDir, "forcelev.txt"), "tour.txt\nignored");
        new GameObject("Menu").AddComponent<PickLevel>();
        Host.Step();
        Assert.Equal("tour", LevelHandler.NextLevel);
        Assert.Equal("tour", LevelHandler.EditorSaveLevel);
        Assert.Equal("VRScene", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuBeforeTheDataFolderIsMadeHidesItsButtons()
    {
        // With no data folder, the menu hides its level buttons.
        Directory.Delete(DataDir);
        GameObject level = Button("Special", 4);
        new GameObject("Menu").AddComponent<PickLevel>().Set("buttons", new List<GameObject> { level });
        Host.Step();
        Assert.False(level.activeSelf);
    }
}
