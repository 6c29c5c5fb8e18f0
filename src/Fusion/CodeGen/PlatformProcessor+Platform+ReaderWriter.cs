/*
 * Reads and writes Platform values as raw elements of an unmanaged Fusion buffer, and wraps
 * Platform arrays for Unity serialization. The reader-writer is a stateless struct reached through
 * a lazily cached interface instance, and the surrogate pairs an array with that reader-writer
 * type.
 */
namespace Fusion.CodeGen {
  using System;
  using Fusion;
  using Fusion.Addons.KCC;
  using static Fusion.Addons.KCC.PlatformProcessor;

  [WeaverGenerated]
  [PreserveInPlugin]
  internal struct PlatformReaderWriter : IElementReaderWriter<Platform> {
    [WeaverGenerated]
    public static IElementReaderWriter<Platform> Instance;
    [System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    [PreserveInPlugin]
    [WeaverGenerated]
    public unsafe Platform Read(byte* data, int index) {
      // Casting to Platform* makes index step by whole Platform values, so index 2 reads at data
      // plus 2*sizeof(Platform) bytes; index must lie inside the buffer.
      return *((Platform*)data + index);
    }

    [System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    [PreserveInPlugin]
    [WeaverGenerated]
    public unsafe void Write(byte* data, int index, Platform val) {
      *((Platform*)data + index) = val;
    }

    [System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    [PreserveInPlugin]
    [WeaverGenerated]
    public int GetElementWordCount() {
      return 13;
    }

    [System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    [PreserveInPlugin]
    [WeaverGenerated]
    public int GetElementHashCode(Platform val) {
      return val.GetHashCode();
    }

    [System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.AggressiveInlining)]
    [WeaverGenerated]
    public static IElementReaderWriter<Platform> GetInstance() {
      // The first call boxes a new struct into the static field, and later calls return that same
      // instance.
      return (Instance != null ? Instance : (Instance = new PlatformReaderWriter()));
    }
  }

  [System.Serializable]
  [WeaverGenerated]
  internal class PlatformArraySurrogate : Fusion.Internal.UnityArraySurrogate<Platform, PlatformReaderWriter> {
    [WeaverGenerated]
    public Platform[] Data = Array.Empty<Platform>();
    [WeaverGenerated]
    public override Platform[] DataProperty {
      [WeaverGenerated]
      get {
        return Data;
      }
      [WeaverGenerated]
      set {
        Data = value;
      }
    }
  }

}
