/*
 * Singleton callback target for a Fusion NetworkRunner that survives scene loads, feeds local
 * input to the runner, spawns and despawns player objects on the server, fills the session list UI
 * and sets cursor state after each scene load. The dictionary of spawned characters is the shared
 * state. OnPlayerJoined fills it in scenes other than build index 2 or 3, and OnSceneLoadDone
 * fills it for every active player in those two scenes. OnPlayerLeft removes entries and
 * ReturnToMainMenu clears them. The runner reference is resolved lazily through GetNetworkRunner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Fusion;
using Fusion.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;
using UnityEngine.Events;
using UnityEngine.PlayerLoop;

public class NetworkManager : MonoBehaviour, INetworkRunnerCallbacks
{
    /// <summary>
    /// Set by the first Awake to run; later copies destroy themselves, so this always points at the
    /// first manager.
    /// </summary>
    private static NetworkManager instance;
    public static NetworkManager Instance => instance;


    /// <summary>
    /// Other code writes into this struct, and OnInput sends whatever it holds when the runner
    /// polls.
    /// </summary>
    public NetworkInputData data;
    public NetworkRunner _runner;
    
    [SerializeField] private NetworkPrefabRef _team1PlayerPrefab;
    [SerializeField] private NetworkPrefabRef _team2PlayerPrefab;
    public BattleUIScript _battleUIScript;
    private GameObject _spawnPoints;
    public NetworkRunnerHandler _networkRunnerHandler;
    
    /// <summary>
    /// OnPlayerJoined starts the countdown only when the spawned count equals exactly this value.
    /// </summary>
    private int MaxPlayers = 4;
    public int characterCount = 1;
    /// <summary>
    /// Maps each player to the object spawned for them, so OnPlayerLeft can despawn it. Adding a
    /// player already present throws.
    /// </summary>
    public Dictionary<PlayerRef, NetworkObject> _spawnedCharacters = new Dictionary<PlayerRef, NetworkObject>();
    
    private SessionListUIHandler _sessionListUIHandler;
    

    /// <summary>
    /// A duplicate returns before the lookups, so only the surviving instance resolves the runner
    /// handler and the session list UI. The UI search includes inactive objects.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
        
        
        if (_networkRunnerHandler == null)
        {
            // Falls back to finding the handler by object name when the inspector field is empty.
            _networkRunnerHandler = GameObject.Find("NetworkRunnerHandler").GetComponent<NetworkRunnerHandler>();
        }
        _sessionListUIHandler = FindObjectOfType<SessionListUIHandler>(true);
    }

    /// <summary>
    /// Clearing the dictionary keeps a later session from failing on Add with stale keys. The menu
    /// scene is then loaded locally, not through the runner.
    /// </summary>
    public void ReturnToMainMenu()
    {
        if(_runner != null)
        {
            _runner.Shutdown(true);
        }
        _spawnedCharacters.Clear();
        SceneManager.LoadScene(0);
    }
    
    public void OnPlayerJoined(NetworkRunner runner, PlayerRef player)
    {
        
        
        Debug.Log("Joining player");
        
        // Only the server spawns. Scenes 2 and 3 are skipped because OnSceneLoadDone spawns
        // everyone there.
        if (runner.IsServer)
        {
            if ((SceneManager.GetActiveScene().buildIndex != 2  && SceneManager.GetActiveScene().buildIndex != 3))
            
            {
                Debug.Log("Server is spawning player");
                _spawnPoints = GameObject.Find("SpawnPoints");
               // The spawn point is a random child of SpawnPoints. With four children, the integer
               // Random.Range(0, 4) yields 0 to 3.
               Vector3 _spawnPointPosition = _spawnPoints.transform.GetChild(Random.Range(0, _spawnPoints.transform.childCount)).position;
               // The joining player gets input authority over the spawned object.
               var networkPlayerObject =  runner.Spawn(_team1PlayerPrefab, _spawnPointPosition, Quaternion.identity, player);
               _spawnedCharacters.Add(player, networkPlayerObject);
               
               // In scene 1, sends the lobby's ready count and the active player count through the
               // battle UI's RPC.
               if(SceneManager.GetActiveScene().buildIndex == 1)
               {
                   var battleLobbyScript = GameObject.Find("BattleLobby").GetComponent<BattleLobbyScript>();
                   _battleUIScript.RPC_HeadCountUpdate(battleLobbyScript.ReadyPlayerCount, Instance.ActivePlayersCount());
                 
               }                
            
                // With MaxPlayers 4, the fourth spawn starts a 10-second countdown.
                if(_spawnedCharacters.Count == MaxPlayers)
                {
                    GameManager.Instance.GameStartCountDown(10);
                }
        
            }
            
        }
        
        
        
    }

    /// <summary>
    /// Makes sure the runner is resolved before counting its active players.
    /// </summary>
    public int ActivePlayersCount()
    {
        if(_runner == null)
        {
            GetNetworkRunner();
        }
        return _runner.ActivePlayers.Count();
    }

    /// <summary>
    /// Fills the handler and runner only where they are still null, so repeated calls are cheap.
    /// </summary>
    public void GetNetworkRunner()
    {
        if (_networkRunnerHandler == null)
        {
            _networkRunnerHandler = GameObject.Find("NetworkRunnerHandler").GetComponent<NetworkRunnerHandler>();
        }

        if (_runner == null)
        {
            _runner = _networkRunnerHandler.networkRunner;
        }
    }
    
    /// <summary>
    /// Players without an entry are ignored; known players are despawned and forgotten.
    /// </summary>
    public void OnPlayerLeft(NetworkRunner runner, PlayerRef player)
    {
        if (_spawnedCharacters.TryGetValue(player, out NetworkObject networkObject))
        {
            runner.Despawn(networkObject);
            _spawnedCharacters.Remove(player);
        }
    }

    public void OnInput(NetworkRunner runner, NetworkInput input)
    {
        input.Set(data);
        
        
    }

    public void OnInputMissing(NetworkRunner runner, PlayerRef player, NetworkInput input)
    {
        
    }

    public void OnShutdown(NetworkRunner runner, ShutdownReason shutdownReason)
    {
        
    }

    public void OnConnectedToServer(NetworkRunner runner)
    {
       
    }

    public void OnDisconnectedFromServer(NetworkRunner runner, NetDisconnectReason reason)
    {
        
    }

    public void OnConnectRequest(NetworkRunner runner, NetworkRunnerCallbackArgs.ConnectRequest request, byte[] token)
    {
        
    }

    public void OnConnectFailed(NetworkRunner runner, NetAddress remoteAddress, NetConnectFailedReason reason)
    {
        
    }

    public void OnUserSimulationMessage(NetworkRunner runner, SimulationMessagePtr message)
    {
        
    }

    /// <summary>
    /// The handler is searched for again when missing, because the one found in Awake may belong to
    /// an earlier scene.
    /// </summary>
    public void OnSessionListUpdated(NetworkRunner runner, List<SessionInfo> sessionList)
    {
        Debug.Log("Session list updated");
        
        if (_sessionListUIHandler == null)
        {
            _sessionListUIHandler = FindObjectOfType<SessionListUIHandler>(true);
        }

        
        // An empty list reports "no sessions" without clearing; otherwise the UI is cleared and
        // rebuilt from the new list.
        if(sessionList.Count == 0)
        {
            Debug.Log("No sessions found");
            _sessionListUIHandler.OnNoSessionsFound();
        }
        else
        {
            _sessionListUIHandler.ClearList();
            foreach (SessionInfo session in sessionList)
            {
                _sessionListUIHandler.AddToList(session);
                Debug.Log("Session found : " + session.Name + "PlayerCount : " + session.PlayerCount + "MaxPlayers : " + session.MaxPlayers);
            }
        }
    }



    public void OnCustomAuthenticationResponse(NetworkRunner runner, Dictionary<string, object> data)
    {
       
    }

    public void OnHostMigration(NetworkRunner runner, HostMigrationToken hostMigrationToken)
    {
       
    }

    /// <summary>
    /// The BattleUIScript is looked up under Canvas on every load, so RPC calls in OnPlayerJoined
    /// use the current scene's UI.
    /// </summary>
    public void OnSceneLoadDone(NetworkRunner runner)
    {

        _battleUIScript = GameObject.Find("Canvas").GetComponentInChildren<BattleUIScript>();
        // The cursor is hidden and locked in every scene but 0. Loading scene 0 frees the cursor
        // and shuts the runner down.
        if(SceneManager.GetActiveScene().buildIndex != 0)
        {
            
            Cursor.visible = false;
            Cursor.lockState = CursorLockMode.Locked;
        }
        else
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            runner.Shutdown(true);
        }
        
        if(runner.IsServer)
        {
           
            
            // Spawn points are taken in order, not at random. With three players, children 0, 1
            // and 2 are used and teamNumber is set to 0, 1 and 2. SpawnPoints needs at least as
            // many children as active players, or GetChild throws.
            if(SceneManager.GetActiveScene().buildIndex == 2 || SceneManager.GetActiveScene().buildIndex == 3)
            {

                _spawnPoints = GameObject.Find("SpawnPoints");
                int index = 0;
                NetworkObject networkPlayerObject = null;
                
                Debug.Log("ActivePlayers : " + runner.ActivePlayers.Count());

                foreach (PlayerRef player in runner.ActivePlayers)
                {
                    Debug.Log("PlayerRef : " + player);
                }
                
                foreach (PlayerRef player in runner.ActivePlayers)
                {
                    Vector3 _spawnPointPosition = _spawnPoints.transform.GetChild(index).position;
                    networkPlayerObject =  runner.Spawn(_team1PlayerPrefab, _spawnPointPosition, Quaternion.identity, player);
                 
                    
                    var playerScript = networkPlayerObject.GetComponent<PlayerScript>();
                   
                    playerScript.teamNumber = index;
                    
                   
                    
                    index++;
                    // The player must not already be a key here, or Add throws.
                    _spawnedCharacters.Add(player, networkPlayerObject);
                    
                 
                    Debug.Log(_spawnedCharacters.Count );

                    foreach (KeyValuePair<PlayerRef, NetworkObject> entry in _spawnedCharacters)
                    {
                        Debug.Log("PlayerRef : " + entry.Key + "NetworkObject : " + entry.Value);
                    }
                }
            }
        }
        
       
    }

    public void OnSceneLoadStart(NetworkRunner runner)
    {
      
    }

    public void OnObjectExitAOI(NetworkRunner runner, NetworkObject obj, PlayerRef player)
    {
        
    }

    public void OnObjectEnterAOI(NetworkRunner runner, NetworkObject obj, PlayerRef player)
    {

    }

    public void OnReliableDataReceived(NetworkRunner runner, PlayerRef player, ReliableKey key, ArraySegment<byte> data)
    {

    }

    public void OnReliableDataProgress(NetworkRunner runner, PlayerRef player, ReliableKey key, float progress)
    {

    }
}
