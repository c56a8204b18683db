namespace Activation {
    using System;
    using System.Reflection;


    /// <summary>
    /// UTF-16 strings held in a decoded embedded resource; each entry is a length prefix followed
    /// by that many bytes.
    /// </summary>
    internal class StringPool {
        
        internal static readonly byte[] stringData;
        
        static StringPool() {
            if ((stringData == null)) {
                string resourceName = "TWFjaGluZUFjdGl2YXRpb24yJA==";
                byte[] nameBytes = System.Convert.FromBase64String(resourceName);
                resourceName = System.Text.Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                stringData = ResourceDecoder.Decode(97, stream);
            }
        }
        
        /// <summary>
        /// index is a byte offset to an entry's length prefix, not an entry number.
        /// </summary>
        internal static string ReadString(int index) {
            int length = 0;
            // Top bit clear: a one-byte length from 0 to 127.
            if (((stringData[index] & 128) 
                        == 0)) {
                length = stringData[index];
                index = (index + 1);
            }
            else {
                if (((stringData[index] & 64) 
                            == 0)) {
                    // Bits 10: a two-byte big-endian length without the top bit, up to 16383; 0x81
                    // 0x02 gives 258.
                    length = ((stringData[index] 
                                & -129) 
                                << 8);
                    length = (length 
                                | stringData[(index + 1)]);
                    index = (index + 2);
                }
                else {
                    // Bits 11: a four-byte big-endian length with the two top bits cleared.
                    length = ((stringData[index] 
                                & -193) 
                                << 24);
                    length = (length 
                                | (stringData[(index + 1)] 
                                    << 16));
                    length = (length 
                                | (stringData[(index + 2)] 
                                    << 8));
                    length = (length 
                                | stringData[(index + 3)]);
                    index = (index + 4);
                }
            }
            // Length counts bytes, not characters; zero gives an empty string.
            if ((length <= 0)) {
                return string.Empty;
            }
            string value = System.Text.Encoding.Unicode.GetString(stringData, index, length);
            // Interning makes repeated reads of one offset return the same instance.
            return String.Intern(value);
        }
    }
}
