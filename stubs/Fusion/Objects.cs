// Stand-in for Photon Fusion's object model in host mode, one world: PlayerRef, NetworkId, SceneRef,
// NetworkPrefabRef, NetworkObject, NetworkBehaviour (Spawned, FixedUpdateNetwork, Render, GetInput), the
// transform and rigidbody add-ons, and the attributes the scripts carry ([Networked] and [Rpc] properties and
// methods are plain ones here: an RPC runs at once where it is called).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fusion
{
    public struct PlayerRef : IEquatable<PlayerRef>
    {
        public int PlayerId { get; }
        public PlayerRef(int id) { PlayerId = id; }
        public static PlayerRef None => default;
        public bool IsRealPlayer => PlayerId > 0;
        public bool Equals(PlayerRef other) => PlayerId == other.PlayerId;
        public override bool Equals(object o) => o is PlayerRef p && Equals(p);
        public override int GetHashCode() => PlayerId;
        public static bool operator ==(PlayerRef a, PlayerRef b) => a.PlayerId == b.PlayerId;
        public static bool operator !=(PlayerRef a, PlayerRef b) => a.PlayerId != b.PlayerId;
        public override string ToString() => IsRealPlayer ? $"[Player:{PlayerId}]" : "[Player:None]";
    }

    public struct NetworkId : IEquatable<NetworkId>
    {
        public uint Raw { get; }
        public NetworkId(uint raw) { Raw = raw; }
        public bool IsValid => Raw != 0;
        public bool Equals(NetworkId other) => Raw == other.Raw;
        public override bool Equals(object o) => o is NetworkId n && Equals(n);
        public override int GetHashCode() => (int)Raw;
        public static implicit operator NetworkId(NetworkObject obj) => obj == null ? default : obj.Id;
        public override string ToString() => $"[Id:{Raw}]";
    }

    public struct SceneRef
    {
        public int AsIndex { get; private set; }
        public static SceneRef FromIndex(int index) => new SceneRef { AsIndex = index };
    }

    // Names a prefab that Spawn copies; the host registers its prefabs here.
    public struct NetworkPrefabRef
    {
        static readonly List<GameObject> prefabs = new List<GameObject> { null };
        readonly int index;
        NetworkPrefabRef(int index) { this.index = index; }

        public static NetworkPrefabRef FromPrefab(GameObject prefab)
        {
            prefabs.Add(prefab);
            return new NetworkPrefabRef(prefabs.Count - 1);
        }

        internal GameObject Prefab => prefabs[index];
    }

    public class NetworkObject : Behaviour
    {
        public NetworkId Id { get; internal set; }
        public PlayerRef InputAuthority { get; internal set; }
        public NetworkRunner Runner { get; internal set; }
        [NonSerialized] internal List<NetworkBehaviour> behaviours = new List<NetworkBehaviour>();
        public bool HasStateAuthority => Runner != null && Runner.IsServer;
        public bool HasInputAuthority => Runner != null && InputAuthority.IsRealPlayer && InputAuthority == Runner.LocalPlayer;
        public void AssignInputAuthority(PlayerRef player) => InputAuthority = player;
    }

    public abstract class SimulationBehaviour : MonoBehaviour
    {
        public NetworkRunner Runner => Object == null ? null : Object.Runner;
        public NetworkObject Object { get; internal set; }
        public virtual void FixedUpdateNetwork() { }
        public virtual void Render() { }
    }

    public abstract class NetworkBehaviour : SimulationBehaviour
    {
        public bool HasStateAuthority => Object != null && Object.HasStateAuthority;
        public bool HasInputAuthority => Object != null && Object.HasInputAuthority;
        public bool IsProxy => !HasStateAuthority && !HasInputAuthority;

        public virtual void Spawned() { }

        // The local player's input of this tick, for an object whose input authority is that player.
        public bool GetInput<T>(out T input) where T : struct, INetworkInput
        {
            input = default;
            // Unlike Fusion, where the host's GetInput also returns the input a remote player sent
            // for the objects that player controls, this stub gives input only to an object whose
            // input authority is the local player.
            if (!HasInputAuthority || !(Runner.TickInput is T data)) return false;
            input = data;
            return true;
        }
    }

    // The common base of the transform and rigidbody add-ons: Teleport moves without smoothing.
    public abstract class NetworkTRSP : NetworkBehaviour
    {
        public void Teleport(Vector3? position = null, Quaternion? rotation = null)
        {
            if (position.HasValue) transform.position = position.Value;
            if (rotation.HasValue) transform.rotation = rotation.Value;
        }
    }

    /// <summary>
    /// Nothing is replicated in this stub, whereas Fusion's NetworkTransform carries the
    /// transform's position and rotation to the other peers.
    /// </summary>
    public class NetworkTransform : NetworkTRSP { }

    /// <summary>
    /// This stub's class is empty, while Fusion's NetworkCharacterController moves a character
    /// through Move and Jump.
    /// </summary>
    public class NetworkCharacterController : NetworkBehaviour { }

    public interface INetworkInput { }

    public class NetworkInput
    {
        internal object data;
        public void Set<T>(T input) where T : struct, INetworkInput => data = input;
    }

    public struct RpcInfo { }

    public enum RpcSources { StateAuthority = 1, InputAuthority = 2, All = 7 }
    public enum RpcTargets { StateAuthority = 1, InputAuthority = 2, All = 7 }
    public enum RpcHostMode { SourceIsHostPlayer }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RpcAttribute : Attribute
    {
        public RpcAttribute(RpcSources sources = RpcSources.All, RpcTargets targets = RpcTargets.All) { }
        public RpcHostMode HostMode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class NetworkedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Struct)]
    public sealed class NetworkInputWeavedAttribute : Attribute { public NetworkInputWeavedAttribute(int wordCount) { } }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class WeaverGeneratedAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.All)]
    public sealed class PreserveInPluginAttribute : Attribute { }

    // Element access to a buffer of networked data, by element index.
    public unsafe interface IElementReaderWriter<T>
    {
        T Read(byte* data, int index);
        void Write(byte* data, int index, T val);
    }

    public static class Collider2D { }
}

namespace Fusion.Internal
{
    [Serializable]
    public abstract class UnityArraySurrogate<T, ReaderWriter> where ReaderWriter : struct, IElementReaderWriter<T>
    {
        public abstract T[] DataProperty { get; set; }
    }
}

namespace Fusion.Addons.Physics
{
    /// <summary>
    /// This stub's class is empty, while Fusion's NetworkRigidbody3D replicates a Rigidbody's
    /// state.
    /// </summary>
    public class NetworkRigidbody3D : NetworkTRSP { }
}

namespace Fusion.Addons.KCC
{
    public class PlatformProcessor
    {
        // One moving platform's networked state: 13 four-byte words.
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 52)]
        public struct Platform
        {
            public NetworkId Id;
        }
    }
}
