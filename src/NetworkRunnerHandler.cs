using Fusion;
using UnityEngine;

/// <summary>
/// Owns the one NetworkRunner of the game. It browses the session lobby, starts a host session or joins a listed
/// one as a client; NetworkManager gets the runner's callbacks.
/// </summary>
public class NetworkRunnerHandler : MonoBehaviour
{
    public NetworkRunner networkRunner;

    public void SetNetworkRunner()
    {
        // The runner is made only once; later calls hand on the same one.
        if (networkRunner == null)
        {
            networkRunner = new GameObject("NetworkRunner").AddComponent<NetworkRunner>();
            networkRunner.ProvideInput = true;
            networkRunner.AddCallbacks(NetworkManager.Instance);
        }
        NetworkManager.Instance._runner = networkRunner;
    }

    public async void OnJoinLobby()
    {
        var result = await networkRunner.JoinSessionLobby(SessionLobby.ClientServer);
        if (!result.Ok)
        {
            Debug.LogError("Failed to join lobby : " + result.ShutdownReason);
        }
    }

    public void CreateGame(string sessionName, int sceneIndex)
    {
        Debug.Log("Create session : " + sessionName + " Scene : " + sceneIndex);
        StartGame(GameMode.Host, sessionName, SceneRef.FromIndex(sceneIndex));
    }

    public void JoinGame(SessionInfo sessionInfo)
    {
        Debug.Log("Join session : " + sessionInfo.Name);
        // A client plays the scene of the session it joins, so no scene is given here.
        StartGame(GameMode.Client, sessionInfo.Name, default);
    }

    private async void StartGame(GameMode gameMode, string sessionName, SceneRef scene)
    {
        SetNetworkRunner();
        var result = await networkRunner.StartGame(new StartGameArgs
        {
            GameMode = gameMode,
            SessionName = sessionName,
            Scene = scene,
            ConnectionToken = GameManager.Instance.GetConnectionToken()
        });
        if (!result.Ok)
        {
            Debug.LogError("Failed to start session " + sessionName + " : " + result.ShutdownReason);
        }
    }
}
