// Stand-in for the Photon cloud that Fusion's runners talk to: an in-process list of sessions (name, scene,
// players, max). Runners in the session lobby hear the list on the frame after they enter it and on every change. The host program plays the
// other machines through HostRemote, JoinRemote and LeaveRemote.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fusion
{
    public static class PhotonCloud
    {
        internal class Session
        {
            public string Name;
            public int Scene, MaxPlayers, LastPlayerId;
            public NetworkRunner Local;
            public readonly List<PlayerRef> Players = new List<PlayerRef>();
            public readonly Dictionary<PlayerRef, byte[]> Tokens = new Dictionary<PlayerRef, byte[]>();

            public PlayerRef Add(byte[] token)
            {
                var player = new PlayerRef(++LastPlayerId);
                Players.Add(player);
                Tokens[player] = token;
                return player;
            }
        }

        static readonly List<Session> sessions = new List<Session>();
        static readonly List<NetworkRunner> lobby = new List<NetworkRunner>();
        static readonly List<NetworkRunner> arrived = new List<NetworkRunner>();

        internal static Session Open(string name, int scene, int maxPlayers, NetworkRunner host, byte[] token, out ShutdownReason reason)
        {
            reason = ShutdownReason.GameIdAlreadyExists;
            if (sessions.Any(s => s.Name == name)) return null;
            var session = new Session { Name = name, Scene = scene, MaxPlayers = maxPlayers, Local = host };
            session.Add(token);
            sessions.Add(session);
            lobby.Remove(host);
            Changed();
            reason = ShutdownReason.Ok;
            return session;
        }

        internal static Session Join(string name, NetworkRunner client, byte[] token, out ShutdownReason reason)
        {
            Session session = sessions.FirstOrDefault(s => s.Name == name);
            reason = session == null ? ShutdownReason.GameNotFound : session.Local != null ? ShutdownReason.GameClosed
                : session.Players.Count >= session.MaxPlayers ? ShutdownReason.GameIsFull : ShutdownReason.Ok;
            if (reason != ShutdownReason.Ok) return null;
            session.Add(token);
            session.Local = client;
            lobby.Remove(client);
            Changed();
            return session;
        }

        // A host's leaving closes its session; a client's leaving frees its place.
        internal static void Leave(NetworkRunner runner)
        {
            lobby.Remove(runner);
            Session session = runner.session;
            if (session == null) return;
            if (runner.IsServer) sessions.Remove(session);
            else
            {
                session.Players.Remove(runner.LocalPlayer);
                session.Local = null;
            }
            Changed();
        }

        // The first list reaches a runner that enters the lobby on the next frame.
        internal static void EnterLobby(NetworkRunner runner)
        {
            if (!lobby.Contains(runner)) lobby.Add(runner);
            arrived.Add(runner);
        }

        internal static void Deliver()
        {
            var list = arrived.Where(lobby.Contains).ToList();
            arrived.Clear();
            foreach (var r in list) r.SessionListUpdated(List());
        }

        static List<SessionInfo> List() => sessions.Select(s => new SessionInfo
        {
            Name = s.Name, PlayerCount = s.Players.Count, MaxPlayers = s.MaxPlayers,
        }).ToList();

        static void Changed()
        {
            foreach (var r in lobby.ToList()) r.SessionListUpdated(List());
        }

        // Another machine opens a session on the battle lobby scene, for up to four players.
        public static void HostRemote(string name)
        {
            if (Open(name, 1, 4, null, System.Guid.NewGuid().ToByteArray(), out _) == null) Debug.LogError($"Session {name} is already open");
        }

        // A player of another machine joins a session; a local runner in it hears OnPlayerJoined.
        public static PlayerRef JoinRemote(string name)
        {
            Session session = sessions.FirstOrDefault(s => s.Name == name);
            if (session == null || session.Players.Count >= session.MaxPlayers)
            {
                Debug.LogError(session == null ? $"No session named {name} is open" : $"Session {name} is full");
                return PlayerRef.None;
            }
            PlayerRef player = session.Add(System.Guid.NewGuid().ToByteArray());
            Changed();
            session.Local?.PlayerJoined(player);
            return player;
        }

        // That player quits; a local runner in its session hears OnPlayerLeft.
        public static void LeaveRemote(int playerId)
        {
            var player = new PlayerRef(playerId);
            // The player of the local runner's session first: numbers start again in each session.
            Session session = sessions.Where(s => s.Players.Contains(player) && (s.Local == null || s.Local.LocalPlayer != player))
                .OrderBy(s => s.Local == null).FirstOrDefault();
            if (session == null) { Debug.LogError($"No other machine's player {player} is in a session"); return; }
            // The first player of a session another machine hosts is that host: its leaving closes the session.
            if (session.Players[0] == player && !(session.Local?.IsServer ?? false)) sessions.Remove(session);
            session.Players.Remove(player);
            Changed();
            session.Local?.PlayerLeft(player);
        }

        internal static void Reset()
        {
            sessions.Clear();
            lobby.Clear();
            arrived.Clear();
        }
    }
}
