/*
 * Enciphers or deciphers text with a Vigenère shift over a 36-character alphabet of uppercase
 * letters and digits; input is uppercased first, so the output is always uppercase.
 */
using System.Text;

namespace Talnelia.Util
{
    public static class Text
    {
        private const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

        /// <summary>
        /// Vigenère cipher over letters and digits (case-insensitive).
        /// Characters outside the alphabet are kept when keepOthers is set, dropped otherwise.
        /// </summary>
        public static string Cipher(string text, string key, bool encipher, bool keepOthers)
        {
            var result = new StringBuilder();
            int keyIndex = 0;
            foreach (char c in text.ToUpperInvariant())
            {
                int position = Alphabet.IndexOf(c);
                if (position < 0)
                {
                    if (keepOthers)
                        result.Append(c);
                    continue;
                }
                // The key advances only on characters in the alphabet; an empty key throws
                // DivideByZeroException at the first such character.
                int shift = Alphabet.IndexOf(char.ToUpperInvariant(key[keyIndex++ % key.Length]));
                if (!encipher)
                    shift = Alphabet.Length - shift;
                result.Append(Alphabet[(position + shift) % Alphabet.Length]);
            }
            return result.ToString();
        }
    }
}
