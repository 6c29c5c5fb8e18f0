/*
 * Runs the networked session flow end to end. It covers browsing and listing sessions, creating
 * and joining one, other players joining and leaving, ready toggles and the countdown to battle,
 * team spawns, round wins and session end. It also covers returning to the menu, pausing,
 * connection tokens, goal scoring and avatar spawning. Host, join, leave and show commands add or
 * remove other sessions and players. Each test reads the NetworkManager singleton's runner and
 * spawned-character dictionary alongside scene indices and on-screen texts. Scene 0 is the menu, 1
 * the battle lobby, and 2 or 3 an arena.
 */
using System.Linq;
using Fusion;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SessionTests : GameTest
{
    static NetworkManager Net => NetworkManager.Instance;

    [Fact]
    public void J5_BrowseSessions()
    {
        // Opening the server list starts a runner and shows a searching status, which is replaced
        // one frame later when no session exists.
        Do("press Space", "type PlayerNameInput Ann", "press Return", "click ServerButton");
        Assert.NotNull(Net._runner);
        Assert.Equal("Looking for game sessions", Text("StatusText"));
        Do("frames 1");
        Assert.Equal("No game session found", Text("StatusText"));
        Do("host Alpha", "host Zed", "join Zed", "show");
        // The screen is drawn after the frame's destroys: each session once, with its newest count.
        Assert.Single(Log, l => l.EndsWith("SessionList/Zed: [button]"));
        // Zed shows 2 / 4 after its join.
        Assert.Contains("  Canvas/Pages/ServerListPage/SessionList/Zed/PlayerCount: \"2 / 4\"", Log);
        // Once sessions exist the status text hides, and the first entry is Alpha with one of four
        // players.
        Do("frames 1");
        Assert.False(Shown("StatusText"));
        Assert.Equal("Alpha", Text("SessionName"));
        Assert.Equal("1 / 4", Text("PlayerCount"));
        // A session opened while the page is hidden still gets a whole entry.
        Do("click ServerBackButton", "host Later", "frames 1");
        Assert.Empty(Errors);
        // The second TMP text in the Later entry, inactive ones included, is its player count.
        Assert.Equal("1 / 4", Host.Find("Later").GetComponentsInChildren<TMP_Text>(true)[1].text);
    }

    [Fact]
    public void J6_CreateSession()
    {
        // Creating a session hosts it, loads the lobby scene within two frames and locks the
        // cursor.
        Do("press Space", "type PlayerNameInput Ann", "press Return", "click CreateSessionButton",
            "type SessionNameInput Room1", "click NewSessionButton", "frames 2");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Net._runner.IsServer);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        var controller = Net._spawnedCharacters[Net._runner.LocalPlayer];
        Assert.Equal("[Player:1] Controller", controller.name);
        var spawns = GameObject.Find("SpawnPoints").transform;
        // The local controller stands on one of the first four spawn points, and nobody is ready
        // yet, so the count reads 0 / 1.
        Assert.Contains(Enumerable.Range(0, 4), i => spawns.GetChild(i).position == controller.transform.position);
        Assert.Equal("0 / 1", Text("HeadCount_Text"));
    }

    [Fact]
    public void J7_JoinListedSession()
    {
        Do("press Space", "type PlayerNameInput Ann", "press Return", "click ServerButton", "host Far", "frames 1", "click Far", "frames 2");
        var runner = Net._runner;
        Assert.True(runner.IsClient);
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        // The connection token the runner holds for the local player is the one GameManager
        // supplies.
        Assert.Equal(GameManager.Instance.GetConnectionToken(), runner.GetPlayerConnectionToken(runner.LocalPlayer));
    }

    [Fact]
    public void J7_OtherMachinesJoinTheLocalHost_FourthStartsCountdown()
    {
        HostSession();
        // Two joins make three characters, short of the four that start the countdown; the fourth
        // join shows 10 at once.
        Do("join Room", "join Room");
        Assert.Equal(3, Net._spawnedCharacters.Count);
        Assert.Equal("0 / 3", Text("HeadCount_Text"));
        Assert.Equal("", Text("CountDown_Text"));
        Do("join Room");
        Assert.NotNull(GameObject.Find("[Player:4] Controller"));
        Assert.Equal("10", Text("CountDown_Text"));
    }

    [Fact]
    public void J7_JoiningASessionThatIsNotOpenFails()
    {
        Do("press Space", "type PlayerNameInput Ann", "press Return", "click ServerButton", "host Gone", "frames 1");
        // Once player 1 leaves, Gone is no longer open, so joining it logs GameNotFound and the
        // menu scene stays.
        Do("leave 1");
        Do("click Gone", "frames 1");
        Assert.Contains("error: Failed to start session Gone : GameNotFound", Log);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void J8_Leave()
    {
        // Player numbers start again in each session: leave takes the local session's player 2.
        Do("host Other", "join Other");
        HostSession();
        Do("join Room", "frames 1");
        var remote = GameObject.Find("[Player:2] Controller");
        // Player 2's controller is destroyed and removed, leaving only the host in both the
        // dictionary and the runner.
        Do("leave 2", "frames 1");
        Assert.Single(Net._spawnedCharacters);
        Assert.True(remote == null);
        Assert.Single(Net._runner.ActivePlayers);
    }

    [Fact]
    public void J9_Ready()
    {
        HostSession();
        // P toggles the local player's ready state, and a second press undoes it.
        Do("join Room", "press P");
        var lobby = Get<BattleLobbyScript>("BattleLobby");
        Assert.Equal(1, lobby.ReadyPlayerCount);
        Assert.Equal("1 / 2", Text("HeadCount_Text"));
        Do("press P");
        Assert.Equal(0, lobby.ReadyPlayerCount);
        // With both players ready the countdown starts at 10, reads 1 after nine seconds and loads
        // an arena scene when it ends.
        Do("press P", "call BattleLobby RPC_PlayerReadyToggle true", "frames 1");
        Assert.Equal("2 / 2", Text("HeadCount_Text"));
        Assert.Equal("10", Text("CountDown_Text"));
        Do("wait 9");
        Assert.Equal("1", Text("CountDown_Text"));
        Do("wait 1", "frames 2");
        Assert.Contains(SceneManager.GetActiveScene().buildIndex, new[] { 2, 3 });
    }

    [Fact]
    public void J9_OnePlayerReadyAloneDoesNotStart()
    {
        HostSession();
        // A lone ready player is one of one, yet after 11 s the lobby remains and no countdown
        // shows.
        Do("press P", "wait 11");
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal("", Text("CountDown_Text"));
    }

    [Fact]
    public void J10_BattleStart()
    {
        Arena();
        var spawns = GameObject.Find("SpawnPoints").transform;
        Assert.Equal(2, Net._spawnedCharacters.Count);
        // Player i + 1 gets team i and spawn point i.
        for (int i = 0; i < 2; i++)
        {
            var controller = Net._spawnedCharacters[new PlayerRef(i + 1)].GetComponent<PlayerScript>();
            Assert.Equal(i, controller.teamNumber);
            Assert.Equal(spawns.GetChild(i).position, controller.transform.position);
        }
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
    }

    [Fact]
    public void J11_RoundEnd()
    {
        Arena();
        // Player 2's death makes player 1 the round winner; seven seconds later the win is counted
        // and a new arena loads with both players spawned.
        Do("call \"[Player:2] Avatar\" PlayerDeath", "frames 1");
        Assert.Equal("[Player:1]", Text("Winning_Text"));
        Do("wait 7", "frames 2");
        Assert.Equal(1, GameManager.Instance.winCount[new PlayerRef(1)]);
        Assert.Contains(SceneManager.GetActiveScene().buildIndex, new[] { 2, 3 });
        Assert.Equal(2, Net._spawnedCharacters.Count);

        // With the count preset to 2, the next win returns to the menu and the runner is gone.
        GameManager.Instance.winCount[new PlayerRef(1)] = 2;
        Do("call \"[Player:2] Controller\" RPC_SpawnAvatar 2", "frames 1", "call \"[Player:2] Avatar\" PlayerDeath", "wait 7", "frames 3");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Net._runner == null);
    }

    [Fact]
    public void J11_LastPlayerActiveEndsSession()
    {
        HostSession();
        // Starting a battle with the host alone gives the host a win and ends the session.
        Do("call GameManager StartBattleGame", "frames 2", "wait 7", "frames 3");
        Assert.Equal(1, GameManager.Instance.winCount[new PlayerRef(1)]);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void J12_ReturnToMainMenu()
    {
        HostSession();
        var runner = Net._runner;
        // Returning to the menu destroys the runner, so == null holds through Unity's
        // destroyed-object check, and it clears the spawned characters.
        Do("join Room", "call NetworkManager ReturnToMainMenu", "frames 2");
        Assert.True(runner == null);
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Shown("TitlePage"));
        Assert.Empty(Net._spawnedCharacters);
        // Hosting again afterwards starts afresh.
        HostSession("Room2");
        Assert.Empty(Errors);
        Assert.Single(Net._spawnedCharacters);
    }

    [Fact]
    public void J13_PauseAndBattleStartCountdown()
    {
        HostSession();
        // While paused, Time.time does not advance over 30 frames.
        Do("call GameManager PauseGame true");
        float t = Time.time;
        Do("frames 30");
        Assert.Equal(t, Time.time);
        // The battle countdown shows 3 and reads 1 after two seconds while timeScale is still 0;
        // one more second ends it and restores timeScale to 1.
        Do("call GameManager BattleStartCountDown 3");
        Assert.Equal("3", Text("CountDown_Text"));
        Do("wait 2");
        Assert.Equal("1", Text("CountDown_Text"));
        Assert.Equal(0f, Time.timeScale);
        Do("wait 1", "frames 1");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void J14_ConnectionToken()
    {
        // The default token is 16 bytes; a token set before hosting is the one the runner holds
        // for the local player.
        Assert.Equal(16, GameManager.Instance.GetConnectionToken().Length);
        var token = new byte[] { 1, 2, 3 };
        GameManager.Instance.SetConnectionToken(token);
        HostSession();
        Assert.Equal(token, Net._runner.GetPlayerConnectionToken(Net._runner.LocalPlayer));
    }

    [Fact]
    public void J15_GoalScore()
    {
        Arena();
        // The ball at x -20 scores for Team1Goal, shown as 1 : 0; moved elsewhere, the score falls
        // back to 0.
        Do("move Ball -20 1 0", "frames 1");
        Assert.Equal(1, Get<GoalZoneScript>("Team1Goal").score);
        Assert.Equal("1 : 0", Text("TeamScore_Text"));
        Do("move Ball 0 1 10", "frames 1");
        Assert.Equal(0, Get<GoalZoneScript>("Team1Goal").score);
        Assert.Equal("0 : 0", Text("TeamScore_Text"));
    }

    [Fact]
    public void J16_AvatarSpawn()
    {
        // The chosen character number is passed on to the spawned controller.
        Do("call NetworkManager characterCount 5");
        HostSession();
        Do("join Room", "frames 1");
        var controller = Get<PlayerScript>("[Player:1] Controller");
        var avatar = Get<PlayerAvatarScript>("[Player:1] Avatar");
        Assert.Equal(5, controller.characterNumber);
        Assert.Same(avatar, controller._playerAvatarScript);
        Assert.Same(controller.playerController, avatar.playerController);
        // The avatar spawns at its controller, the local camera follows the ragdoll's parent, and
        // the other player's camera stays disabled.
        Assert.Equal(controller.transform.position, avatar.transform.position);
        var camera = controller.GetComponentInChildren<Cinemachine.CinemachineVirtualCamera>();
        Assert.Same(avatar.ragdollPlayer.transform.parent, camera.Follow);
        Assert.False(GameObject.Find("[Player:2] Controller").GetComponentInChildren<Cinemachine.CinemachineVirtualCamera>(true).enabled);

        // Numbers 0 and 12 are both rejected, 12 with a logged error, and player 2 gets no avatar.
        Do("call \"[Player:2] Controller\" RPC_SpawnAvatar 0", "call \"[Player:2] Controller\" RPC_SpawnAvatar 12");
        Assert.Contains("error: Invalid character number : 12", Log);
        Assert.Null(GameObject.Find("[Player:2] Avatar"));
    }

    [Fact]
    public void J16_LocalControllerWithoutAvatarSendsItNothing()
    {
        // With character 0 no avatar spawns, and movement input over three frames raises no
        // exception.
        Do("call NetworkManager characterCount 0");
        HostSession();
        Do("down W", "frames 3");
        Assert.Contains("error: Invalid character number : 0", Log);
        Assert.DoesNotContain(Errors, l => l.Contains("Exception"));
    }
}
