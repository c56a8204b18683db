using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using Activation;
using Xunit;

namespace Talnelia.Tests.ActivationForm
{
    public class RuntimeRulesTests
    {
        [Fact]
        public void DecoderXorsEveryByteWithTheKey()
        {
            // Every byte is XORed with 97 (0x61): 97 gives 0, 0 gives 97, 0x20 gives 0x41, and
            // 0xFF gives 0x9E.
            byte[] decoded = ResourceDecoder.Decode(97, new MemoryStream(new byte[] { 97, 0, 0x20, 0xFF }));
            Assert.Equal(new byte[] { 0, 97, 0x41, 0x9E }, decoded);
        }

        // every offset the program reads, read back through StringPool from the shipped resource
        [Fact]
        public void StringPoolHoldsEveryStringAtItsOffset()
        {
            var expected = new (int, string)[]
            {
                (1, "banner"), (24, "http://localhost:63473/"), (73, "2"), (76, "activationControl"),
                (133, "Activation"), (154, "Machine Activation"), (201, "Activation.ResourceStrings"),
                (272, "ApiVersion"), (293, "Uri"), (300, "LocalHost"),
                (635, "~"), (638, "#"), (641, ".dll"), (650, ".pdb"),
            };
            Assert.Equal(expected, expected.Select(e => (e.Item1, StringPool.ReadString(e.Item1))));
        }

        // 2- and 4-byte length prefixes, written into the unused bytes between 319 and 635
        [Fact]
        public void StringPoolReadsTwoAndFourByteLengthPrefixes()
        {
            byte[] data = StringPool.stringData;
            // stringData is the live static array, so it is copied here and restored for later
            // tests.
            byte[] saved = (byte[])data.Clone();
            string text = new string('x', 100) + new string('y', 28);   // 256 bytes as UTF-16
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
            try
            {
                // 0x81 0x00 is a two-byte length: top bits 10, value (0x01 << 8) | 0x00 = 256
                // bytes, with the text starting at 322.
                new byte[] { 0x81, 0x00 }.CopyTo(data, 320);
                bytes.CopyTo(data, 322);
                Assert.Equal(text, StringPool.ReadString(320));

                // Top bits 110 mark a four-byte length: after masking, 0x00 0x00 0x01 0x00 is 256
                // again, with the text starting at 324.
                new byte[] { 0xC0, 0x00, 0x01, 0x00 }.CopyTo(data, 320);
                bytes.CopyTo(data, 324);
                Assert.Equal(text, StringPool.ReadString(320));
            }
            finally
            {
                saved.CopyTo(data, 0);
            }
        }

        // Program.Main's first call: the unpacker's table, whose two entries are assemblies registered
        // for AssemblyResolve, not files written out
        [Fact]
        public void UnpackerRegistersTheTablesAssemblies()
        {
            RuntimeInitializer.Initialize();
            // The table is private and static, so reflection reads it.
            var table = (Hashtable)typeof(AssemblyUnpacker).GetField("assemblyResources", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal("uwz6tXxS8SlpTQ7UvyneiQ==", table["Asti.Licensing, Version=1.0.0.5177, Culture=neutral, PublicKeyToken=null"]);
            Assert.Equal("TG/Rxha4SB5oaxbfo0fIaQ==", table["Microsoft.Practices.Unity, Version=4.0.0.0, Culture=neutral, PublicKeyToken=6d32ff45e0ccc69f"]);
            Assert.Equal(2, table.Count);
        }
    }
}
