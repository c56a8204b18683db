namespace Activation {
    using System.IO;
    
    internal class ResourceDecoder {
        
        /// <summary>
        /// XORs every byte of the whole stream with the low byte of key; an empty stream gives an
        /// empty array.
        /// </summary>
        internal static byte[] Decode(int key, Stream stream) {
            MemoryStream memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            byte[] data = memoryStream.ToArray();
            for (int index = 0; (index < data.Length); index = (index + 1)) {
                data[index] = ((byte)(data[index] ^ key));
            }
            return data;
        }
    }
}
