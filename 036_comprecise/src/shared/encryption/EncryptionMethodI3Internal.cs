/*
 * Reversibly scrambles text: encrypt XOR-chains each character into a byte, starting from two
 * fixed constants and a length byte, then writes each byte as two characters in the range '@'..'O'
 * (0x40 plus one nibble); decrypt packs the pairs back into bytes and undoes the chain.
 */
using System;

namespace com.precise.shared.encryption
{
    public class EncryptionMethodI3Internal
    {
        public string decrypt(string cipher)
        {
            if (null == cipher)
            {
                return null;
            }

            if (cipher.Length == 0)
            {
                return "";
            }

            if (cipher.Length < 2)
            {
                throw new i3exception.clsI3Exception("invalid data to decrypt");
            }

            // encrypt turns an empty string into a two-character cipher, which this one value
            // matches; it decrypts to an empty string.
            if (cipher.Length == 2 && !cipher.Equals("IE"))
            {
                throw new i3exception.clsI3Exception("invalid data to decrypt");
            }

            int len = cipher.Length * 2 + 4;
            char[] iKrypta = new char[len];
            char[] cKrypta = new char[len];

            int i = cipher.Length / 2;

            int j = 0;
            for (; j < i; j++)
            {
                // Example: the pair 'C','J' (0x43, 0x4A) gives (0x430 | 0xA) & 0xff = 0x3A; the
                // mask drops the 0x40 flag that was shifted into the high bits.
                iKrypta[j] = unchecked((char)(((cipher[j * 2] << 4) | (cipher[j * 2 + 1] & 0xf)) & 0xff));
            }

            i--;
            // Undoes byte[k+1] = clear[k] ^ byte[k-2] from the end down to k = 2; the first two
            // characters come from the fixed constants below. The stored length byte is never
            // read: the length follows from the cipher length as (Length / 2) - 1.
            for (j = i; j > 2; j--)
            {
                cKrypta[j - 1] = (char)(iKrypta[j] ^ iKrypta[j - 3]);
            }

            cKrypta[0] = unchecked((char)(iKrypta[1] ^ ENCRYPT1));
            cKrypta[1] = unchecked((char)(iKrypta[2] ^ ENCRYPT2));

            cKrypta[i] = '\0';
            String clear = new String(cKrypta, 0, i);
            char[] arr = { '\0' };
            return clear.Trim(arr);
        }

        private const int ENCRYPT1 = 149;
        private const int ENCRYPT2 = 89;

        public string encrypt(string clear)
        {
            int i;
            int len = clear.Length;

            int krypta_len = len * 2 + 4;

            // Only the low 8 bits of the length, and of each character below, survive.
            char clear_len = unchecked((char)(len & 0xff));
            char[] iKrypta = new char[krypta_len];
            char[] cKrypta = new char[krypta_len];

            iKrypta[0] = (char)(clear_len ^ ENCRYPT1);

            int temp;

            /* 1st byte of clear */
            if (len > 0)
            {
                temp = clear[0];
                temp ^= ENCRYPT1;
                iKrypta[1] = unchecked((char)(temp & 0xff));
            }
            else
            {
                iKrypta[1] = unchecked((char)(ENCRYPT1));
            }

            /* 2nd byte of clear */
            if (len > 1)
            {
                temp = clear[1];
                temp ^= ENCRYPT2;
                iKrypta[2] = unchecked((char)(temp & 0xff));
            }

            /* fill in the rest */
            for (i = 2; i < len; i++)
            {
                temp = clear[i];
                temp ^= iKrypta[i - 2];
                iKrypta[i + 1] = unchecked((char)(temp & 0xff));
            }

            /* expand 8 bit encryption to 16 discrete bits */

            for (i = 0; i <= len; i++)
            {
                cKrypta[i * 2] = unchecked((char)(((iKrypta[i] >> 4) | 0x40) & 0xff));
                cKrypta[i * 2 + 1] = unchecked((char)(((iKrypta[i] & 0xf) | 0x40) & 0xff));
            }
            // Encoded characters always carry 0x40, so the Trim removes only the trailing NULs.
            cKrypta[i * 2] = '\0';

            String cipher = new String(cKrypta);
            char[] arr = { '\0' };
            return cipher.Trim(arr);

        }

    }
}
