/*
 * Drives the title menu with simulated key presses, clicks, typing and direct method calls, then
 * checks what results. It covers which pages and texts are shown, what the name entry stores in
 * PlayerPrefs, and how the avatar choice moves the camera and sets the character count. It also
 * checks that exit requests a quit, how the dropdown sample reports selections, and that loading
 * the lobby scene by name keeps the network manager. Steps build on earlier ones; for example, a
 * name must be entered before the menu page can be reached.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void J1_MenuPages()
    {
        // Space leaves the title for name entry, and Escape there opens the exit prompt.
        Do("press Space");
        Assert.True(Shown("NameEntryPage"));
        Do("press Escape");
        Assert.True(Shown("ExitPage"));
        // Cancelling the exit prompt, entering a name and confirming reaches the menu page, and
        // Escape from there leads back to name entry.
        Do("click ExitCancelButton", "type PlayerNameInput Ann", "press Return", "press Escape");
        Assert.True(Shown("NameEntryPage"));
        var pages = new (string call, string page)[]
        {
            ("OnClickKeys", "KeysPage"), ("OnClickSettings", "SettingsPage"), ("OnClickCreateSession", "CreateSessionPage"),
            ("OnClickServer", "ServerListPage"), ("OnClickTitle", "TitlePage"), ("OnClickPlayNameInput", "NameEntryPage"),
        };
        foreach (var (call, page) in pages)
        {
            Do("call Canvas " + call);
            Assert.True(Shown(page), page);
        }
        Do("call Canvas OnClickCustomize");
        Assert.True(Shown("CustomizePage"));
        // The customize page shows all eleven avatar previews at once, numbered from 1.
        for (int i = 1; i <= 11; i++) Assert.True(Shown("MenuAvatar" + i));
        Do("call Canvas SetPage 6");
        Assert.True(Shown("CustomizePage"));
        Assert.Empty(Errors);
    }

    [Fact]
    public void J2_PlayerName()
    {
        Do("press Space", "type PlayerNameInput Alice", "press Return");
        Assert.Equal("Alice", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("Alice", Text("PlayerNameText"));
        Assert.True(Shown("MenuPage"));
    }

    [Fact]
    public void J2_PlayerName_TooLongStaysOnNameEntry()
    {
        // Elevenchars has eleven letters; the lobby button refuses it and the player stays on name
        // entry.
        Do("press Space", "type PlayerNameInput Elevenchars", "click LobbyButton");
        Assert.True(Shown("NameEntryPage"));
        Assert.False(Shown("MenuPage"));
    }

    [Fact]
    public void J3_AvatarChoice()
    {
        // Stepping left from the first avatar wraps to number 11; the expected camera x values fit
        // (n - 1) * 3, so avatar 11 gives 30.
        Do("press Space", "type PlayerNameInput Bo", "press Return", "click CustomizeButton", "click CustomizeLeftButton");
        Assert.Equal(11, NetworkManager.Instance.characterCount);
        Assert.Equal(30f, Camera.main.transform.position.x);
        // Three steps right from 11 wrap through 1 and 2 to 3, and (3 - 1) * 3 = 6 for the camera
        // x.
        Do("click CustomizeRightButton", "click CustomizeRightButton", "click CustomizeRightButton");
        Assert.Equal(3, NetworkManager.Instance.characterCount);
        Assert.Equal(6f, Camera.main.transform.position.x);
        // Confirming the choice shows only the chosen avatar's preview on the menu.
        Do("click CustomizeDoneButton");
        Assert.True(Shown("MenuAvatar3"));
        Assert.False(Shown("MenuAvatar1"));
        Assert.False(Shown("MenuAvatar4"));
    }

    [Fact]
    public void J4_Exit()
    {
        Do("press Space", "press Escape", "click ExitGameButton");
        Assert.True(Application.QuitRequested);
        Assert.Contains("Application.Quit", Log);
    }

    [Fact]
    public void J53_DropdownSample()
    {
        Do("click DropdownButton");
        // With neither dropdown chosen, the button reports an error instead of values.
        Assert.Equal("Error: Please make a selection", Text("DropdownText"));
        Do("call Dropdown value 2", "call DropdownWithPlaceholder value 1", "click DropdownButton");
        // Values are listed in dropdown order, joined by a spaced dash.
        Assert.Equal("Selected values:\n2 - 1", Text("DropdownText"));
    }

    [Fact]
    public void J54_SceneByName()
    {
        // An unknown scene name changes nothing, so the title page stays up.
        Do("call SceneLoader LoadNewScene Nowhere", "frames 1");
        Assert.True(Shown("TitlePage"));
        Do("call SceneLoader LoadNewScene BattleLobby", "frames 1");
        // Build index 1 is the lobby scene, and the NetworkManager object is still present after
        // the switch.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Shown("TitlePage"));
        Assert.True(Shown("BattleLobby"));
        Assert.True(Shown("NetworkManager"));
    }
}
