/*
 * Checks the generated reader-writer for platforms: GetInstance returns one shared instance, and
 * an element written at an index lands at that index times 52 bytes and reads back, leaving
 * element 1 at zero.
 */
using System;
using Fusion;
using Fusion.Addons.KCC;
using Xunit;

public class GeneratedCodeTests
{
    [Fact]
    public unsafe void PlatformReaderWriter_ReadsAndWritesWholeElementsByIndex()
    {
        var type = typeof(PlayerScript).Assembly.GetType("Fusion.CodeGen.PlatformReaderWriter");
        var rw = (IElementReaderWriter<PlatformProcessor.Platform>)type.GetMethod("GetInstance").Invoke(null, null);
        Assert.Same(rw, type.GetMethod("GetInstance").Invoke(null, null));
        var buffer = new byte[3 * 52];
        fixed (byte* data = buffer)
        {
            rw.Write(data, 2, new PlatformProcessor.Platform { Id = new NetworkId(7) });
            // Index 2 begins at byte 2 × 52 = 104, where the id is expected as the first four
            // bytes.
            Assert.Equal(7, BitConverter.ToInt32(buffer, 2 * 52));
            Assert.Equal(7u, rw.Read(data, 2).Id.Raw);
            Assert.Equal(0u, rw.Read(data, 1).Id.Raw);
        }
    }
}
