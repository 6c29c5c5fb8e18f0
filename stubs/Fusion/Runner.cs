// Stand-in for Photon Fusion's NetworkRunner in one world: Host and Client modes, a tick a frame (input polled
// through OnInput, FixedUpdateNetwork, Render), Spawn/Despawn/FindObject, scene loads that spawn the scene's
// NetworkObjects and call OnSceneLoadDone, the session lobby, StartGame and Shutdown; and the callback types.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fusion.Sockets;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fusion
{
    public enum GameMode { Host, Client }
    public enum SessionLobby { ClientServer }
    public enum ShutdownReason { Ok, GameNotFound, GameIsFull, GameClosed, GameIdAlreadyExists }

    public class StartGameArgs
    {
        public GameMode GameMode;
        public string SessionName;
        public SceneRef Scene;
        public byte[] ConnectionToken;
    }

    public class StartGameResult
    {
        public bool Ok { get; internal set; }
        public ShutdownReason ShutdownReason { get; internal set; }
    }

    public class SessionInfo
    {
        public string Name { get; internal set; }
        public int PlayerCount { get; internal set; }
        public int MaxPlayers { get; internal set; }
    }

    public interface INetworkRunnerCallbacks
    {
        void OnPlayerJoined(NetworkRunner runner, PlayerRef player);
        void OnPlayerLeft(NetworkRunner runner, PlayerRef player);
        void OnInput(NetworkRunner runner, NetworkInput input);
        void OnShutdown(NetworkRunner runner, ShutdownReason shutdownReason);
        void OnSessionListUpdated(NetworkRunner runner, List<SessionInfo> sessionList);
        void OnSceneLoadDone(NetworkRunner runner);
        void OnSceneLoadStart(NetworkRunner runner);
    }

    public static class NetworkRunnerCallbackArgs
    {
        public class ConnectRequest { }
    }

    public struct SimulationMessagePtr { }
    public class HostMigrationToken { }
    public struct ReliableKey { }

    public class NetworkRunner : MonoBehaviour
    {
        static readonly List<NetworkRunner> runners = new List<NetworkRunner>();
        readonly List<INetworkRunnerCallbacks> callbacks = new List<INetworkRunnerCallbacks>();
        readonly List<NetworkObject> objects = new List<NetworkObject>();
        uint lastId;
        bool loadingScene, joinAfterLoad;
        internal PhotonCloud.Session session;
        internal object TickInput;

        public bool ProvideInput { get; set; }
        public GameMode GameMode { get; private set; }
        public bool IsRunning { get; private set; }
        public bool IsServer => IsRunning && GameMode == GameMode.Host;
        public bool IsClient => IsRunning && GameMode == GameMode.Client;
        public PlayerRef LocalPlayer { get; private set; }
        public IEnumerable<PlayerRef> ActivePlayers => session == null ? new List<PlayerRef>() : session.Players.ToList();
        /// <summary>
        /// Fusion's DeltaTime is the length of one tick, set by its tick rate. This stub returns
        /// Unity's fixedDeltaTime even though a tick runs once a frame.
        /// </summary>
        public float DeltaTime => Time.fixedDeltaTime;

        void Awake()
        {
            runners.Add(this);
            SceneManager.loaded += SceneLoaded;
        }

        public void AddCallbacks(params INetworkRunnerCallbacks[] add) => callbacks.AddRange(add);

        public Task<StartGameResult> JoinSessionLobby(SessionLobby lobby)
        {
            DontDestroyOnLoad(gameObject);
            PhotonCloud.EnterLobby(this);
            return Task.FromResult(new StartGameResult { Ok = true });
        }

        // A host opens a session and loads its scene; a client joins an open one and loads the scene it plays.
        public Task<StartGameResult> StartGame(StartGameArgs args)
        {
            ShutdownReason reason;
            // Fusion takes the player cap from StartGameArgs.PlayerCount or from its settings.
            // This stub reads no cap and gives every hosted session four places.
            session = args.GameMode == GameMode.Host
                ? PhotonCloud.Open(args.SessionName, args.Scene.AsIndex, 4, this, args.ConnectionToken, out reason)
                : PhotonCloud.Join(args.SessionName, this, args.ConnectionToken, out reason);
            // Both results come back as already finished tasks, whereas Fusion's StartGame
            // completes only after it has connected.
            if (session == null) return Task.FromResult(new StartGameResult { Ok = false, ShutdownReason = reason });
            DontDestroyOnLoad(gameObject);
            GameMode = args.GameMode;
            LocalPlayer = session.Players.Last();
            IsRunning = true;
            joinAfterLoad = args.GameMode == GameMode.Host;
            LoadScene(SceneRef.FromIndex(session.Scene));
            return Task.FromResult(new StartGameResult { Ok = true });
        }

        public byte[] GetPlayerConnectionToken(PlayerRef player) =>
            session != null && session.Tokens.TryGetValue(player, out var token) ? token : null;

        public Task Shutdown(bool destroyGameObject = true, ShutdownReason shutdownReason = ShutdownReason.Ok)
        {
            PhotonCloud.Leave(this);
            session = null;
            IsRunning = false;
            SceneManager.loaded -= SceneLoaded;
            Each(c => c.OnShutdown(this, shutdownReason));
            if (destroyGameObject) Destroy(gameObject);
            return Task.CompletedTask;
        }

        public void LoadScene(SceneRef scene)
        {
            loadingScene = true;
            Each(c => c.OnSceneLoadStart(this));
            SceneManager.LoadScene(scene.AsIndex);
        }

        void SceneLoaded(Scene scene)
        {
            if (!loadingScene || destroyed) return;
            loadingScene = false;
            foreach (var obj in FindObjectsOfType<NetworkObject>(true).Where(o => !o.Id.IsValid && !o.transform.root.gameObject.dontDestroy).ToList())
                Attach(obj, PlayerRef.None);
            Each(c => c.OnSceneLoadDone(this));
            if (joinAfterLoad)
            {
                joinAfterLoad = false;
                PlayerJoined(LocalPlayer);
            }
        }

        // Copies the prefab, gives it an id and its input authority, then calls Spawned.
        public NetworkObject Spawn(NetworkPrefabRef prefabRef, Vector3? position = null, Quaternion? rotation = null, PlayerRef? inputAuthority = null)
        {
            if (!IsServer)
            {
                Debug.LogError("Only the host can spawn network objects");
                return null;
            }
            Transform prefab = prefabRef.Prefab.transform;
            GameObject copy = Instantiate(prefab.gameObject, position ?? prefab.position, rotation ?? prefab.rotation);
            NetworkObject obj = copy.GetComponent<NetworkObject>();
            Attach(obj, inputAuthority ?? PlayerRef.None);
            return obj;
        }

        void Attach(NetworkObject obj, PlayerRef inputAuthority)
        {
            obj.Id = new NetworkId(++lastId);
            obj.Runner = this;
            obj.InputAuthority = inputAuthority;
            objects.Add(obj);
            // Its own behaviours: those under it that no nested NetworkObject claims.
            obj.behaviours = obj.GetComponentsInChildren<NetworkBehaviour>(true).Where(b => b.GetComponentInParent<NetworkObject>() == obj).ToList();
            foreach (var b in obj.behaviours) b.Object = obj;
            foreach (var b in obj.behaviours) Safe(b.Spawned);
        }

        public void Despawn(NetworkObject obj)
        {
            if (obj == null) return;
            objects.Remove(obj);
            Destroy(obj.gameObject);
        }

        public NetworkObject FindObject(NetworkId id) => objects.FirstOrDefault(o => o != null && o.Id.Equals(id));

        internal void PlayerJoined(PlayerRef player) => Each(c => c.OnPlayerJoined(this, player));
        internal void PlayerLeft(PlayerRef player) => Each(c => c.OnPlayerLeft(this, player));
        internal void SessionListUpdated(List<SessionInfo> list) => Each(c => c.OnSessionListUpdated(this, list));

        void Each(Action<INetworkRunnerCallbacks> call)
        {
            foreach (var c in callbacks.ToList()) Safe(() => call(c));
        }

        static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        void Tick()
        {
            TickInput = null;
            if (ProvideInput && LocalPlayer.IsRealPlayer)
            {
                var input = new NetworkInput();
                Each(c => c.OnInput(this, input));
                TickInput = input.data;
            }
            objects.RemoveAll(o => o == null);
            var live = objects.ToList();
            foreach (var o in live)
                foreach (var b in o.behaviours)
                    if (b != null && b.isActiveAndEnabled) Safe(b.FixedUpdateNetwork);
            foreach (var o in live)
                foreach (var b in o.behaviours)
                    if (b != null && b.isActiveAndEnabled) Safe(b.Render);
        }

        internal static void TickAll()
        {
            PhotonCloud.Deliver();
            foreach (var r in runners.ToList())
                if (r != null && r.IsRunning) r.Tick();
        }

        internal static void Reset()
        {
            runners.Clear();
            PhotonCloud.Reset();
        }
    }
}

namespace Fusion.Sockets
{
    public enum NetDisconnectReason { Unknown }
    public struct NetAddress { }
    public enum NetConnectFailedReason { Timeout }
}
