// Scene 0, the main menu, built as the scripts look it up: NetworkManager, GameManager, NetworkRunnerHandler,
// "Canvas" with the menu pages 0-8 (title, name entry, menu, server list, create session, keys, customize,
// settings, exit), 11 avatars, the main camera, a DropdownSample and a SceneLoader.
using TMPro;
using UnityEngine;
using static Build;

static partial class Scenes
{
    static void MainMenu()
    {
        var networkManager = Obj("NetworkManager").Add<NetworkManager>();
        Set(networkManager, "_team1PlayerPrefab", Prefabs.Controller);
        Set(networkManager, "_team2PlayerPrefab", Prefabs.Controller);
        Obj("GameManager").Add<GameManager>();
        Obj("NetworkRunnerHandler").Add<NetworkRunnerHandler>();
        Obj("Main Camera", null, new Vector3(0, 2.5f, -9f), "MainCamera").Add<Camera>();

        var canvas = Obj("Canvas");
        canvas.Add<Canvas>();
        var menu = canvas.Add<MainMenuUIHandler>();
        var pages = Obj("Pages", canvas.transform).transform;

        var title = Obj("TitlePage", pages).transform;
        Text("TitleText", title, "Press any key");

        var nameEntry = Obj("NameEntryPage", pages).transform;
        Text("NamePrompt", nameEntry, "Your name (1-10 characters), then Return");
        var playerNameInput = Obj("PlayerNameInput", nameEntry).Add<TMP_InputField>();
        Button("LobbyButton", nameEntry, menu.OnClickLobby);

        var main = Obj("MenuPage", pages).transform;
        var playerNameText = Text("PlayerNameText", main);
        Button("ServerButton", main, menu.OnClickServer);
        Button("CreateSessionButton", main, menu.OnClickCreateSession);
        Button("CustomizeButton", main, menu.OnClickCustomize);
        Button("KeysButton", main, menu.OnClickKeys);
        Button("SettingsButton", main, menu.OnClickSettings);
        Button("TitleButton", main, menu.OnClickTitle);

        var server = Obj("ServerListPage", pages).transform;
        var sessionList = server.gameObject.Add<SessionListUIHandler>();
        sessionList.statusText = Text("StatusText", server);
        sessionList.sessionListContent = Obj("SessionList", server).transform;
        sessionList.sessionItemPrefab = Prefabs.SessionItem;
        Button("ServerBackButton", server, menu.OnClickLobby);

        var create = Obj("CreateSessionPage", pages).transform;
        var sessionNameInput = Obj("SessionNameInput", create).Add<TMP_InputField>();
        Button("NewSessionButton", create, menu.OnClickNewSession);
        Button("CreateBackButton", create, menu.OnClickLobby);

        var keys = Obj("KeysPage", pages).transform;
        Text("KeysText", keys, "WASD move, LeftShift run, Space jump, Q/E punch, Mouse0/Mouse1 pick up and use, Z/C drop, P ready");
        Button("KeysBackButton", keys, menu.OnClickLobby);

        var customize = Obj("CustomizePage", pages).transform;
        Button("CustomizeLeftButton", customize, menu.OnClickCustomizeLeft);
        Button("CustomizeRightButton", customize, menu.OnClickCustomizeRight);
        Button("CustomizeDoneButton", customize, menu.OnClickLobby);

        var settings = Obj("SettingsPage", pages).transform;
        Button("SettingsBackButton", settings, menu.OnClickLobby);

        var exit = Obj("ExitPage", pages).transform;
        Text("ExitText", exit, "Quit the game?");
        Button("ExitGameButton", exit, menu.OnClickExitGame);
        Button("ExitCancelButton", exit, menu.OnClickPlayNameInput);

        var avatars = Obj("Avatars").transform;
        for (int i = 1; i <= 11; i++) Obj("MenuAvatar" + i, avatars, new Vector3(3 * (i - 1), 0, 0));

        Set(menu, "panelTransform", pages);
        Set(menu, "avatarTransform", avatars);
        Set(menu, "playerNameInput", playerNameInput);
        Set(menu, "sessionNameInput", sessionNameInput);
        Set(menu, "playerNameText", playerNameText);

        var dropdownCanvas = Obj("DropdownCanvas");
        dropdownCanvas.Add<Canvas>();
        var sample = Obj("DropdownSample", dropdownCanvas.transform).Add<DropdownSample>();
        Set(sample, "text", Text("DropdownText", sample.transform));
        Set(sample, "dropdownWithoutPlaceholder", Obj("Dropdown", sample.transform).Add<TMP_Dropdown>());
        Set(sample, "dropdownWithPlaceholder", Obj("DropdownWithPlaceholder", sample.transform).Add<TMP_Dropdown>(d => d.value = -1));
        Button("DropdownButton", sample.transform, sample.OnButtonClick);

        Obj("SceneLoader").Add<SceneLoader>();
    }
}
