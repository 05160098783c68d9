/*
 * Encrypts or decrypts single 16-byte blocks with the AES (Rijndael) round structure, using
 * byte-indexed lookup tables. Initialize expands a 16-, 24- or 32-byte key into a per-round key
 * schedule and fixes the direction; for decryption it also passes the inner round keys through
 * InverseMixColumn so the inverse rounds keep the same table form. TransformBlock loads the block
 * into the word fields c0–c3 in little-endian order, runs EncryptBlock or DecryptBlock on them,
 * and writes them back. Initialize must run before TransformBlock, and because the block lives in
 * instance fields, calls on one instance must not overlap.
 */
using System;
using System.Security.Cryptography;

internal sealed class MemorySource : ICipherTransform
{
    /// <summary>
    /// Substitution table indexed by a byte 0–255; SubWord and the last encryption round read it.
    /// </summary>
    private static readonly byte[] sBox;

    /// <summary>
    /// Inverse substitution table, read only in the last step of DecryptBlock.
    /// </summary>
    private static readonly byte[] inverseSBox;

    /// <summary>
    /// Key schedule round constants; the index i / keyWords - 1 reaches 9 for a 16-byte key, so at
    /// least ten entries are read.
    /// </summary>
    private static readonly byte[] roundConstants;

    /// <summary>
    /// Round words per byte value; EncryptBlock rotates each entry by 8, 16 or 24 bits so one table
    /// serves all four byte positions of a column.
    /// </summary>
    private static readonly uint[] table;

    /// <summary>
    /// Plays the role of table for DecryptBlock's inner rounds.
    /// </summary>
    private static readonly uint[] inverseTable;

    /// <summary>
    /// Set by GenerateWorkingKey as key words plus six, so 10, 12 or 14.
    /// </summary>
    private int rounds;

    /// <summary>
    /// Schedule of rounds + 1 rows of four words; null until Initialize, which TransformBlock
    /// checks.
    /// </summary>
    private uint[,] workingKey;
    /// <summary>
    /// The block being transformed, one little-endian word per column: UnpackBlock fills them, the
    /// round methods change them in place, PackBlock reads them.
    /// </summary>
    private uint c0, c1, c2, c3;
    /// <summary>
    /// Must match the schedule form, since the decryption schedule has its inner rows already
    /// inverse-mixed.
    /// </summary>
    private bool forEncryption;

    /// <summary>
    /// Rotates right by count bits; Shift(0x11223344, 8) gives 0x44112233. Callers pass only 8, 16
    /// or 24.
    /// </summary>
    private uint Shift(uint value, int count)
    {
        uint result = value >> count | value << 32 - count;
        return result;
    }

    private uint MultiplyX(uint value)
    {
        // Multiplies each of the four bytes by x in GF(2^8) on its own: the low seven bits shift
        // left, and each byte whose top bit was set is reduced with 27 (0x1B). A byte 0x80 becomes
        // 0x1B; 0x57 becomes 0xAE.
        uint result = (value & 0x7F7F7F7Fu) << 1 ^ ((value & 0x80808080u) >> 7) * 27u;
        return result;
    }

    private uint InverseMixColumn(uint value)
    {
        // Builds 2, 4, 8 and 9 times the word; the return combines them into 14, 11, 13 and 9
        // times, rotated into the byte positions of the inverse column mix.
        uint x2 = MultiplyX(value);
        uint x4 = MultiplyX(x2);
        uint x8 = MultiplyX(x4);
        uint x9 = value ^ x8;
        return x2 ^ x4 ^ x8 ^ Shift(x2 ^ x9, 8) ^ Shift(x4 ^ x9, 16) ^ Shift(x9, 24);
    }

    private uint SubWord(uint value)
    {
        // Substitutes each byte through sBox while keeping its byte position.
        uint result = (uint)(sBox[value & 255u] | sBox[value >> 8 & 255u] << 8 | sBox[value >> 16 & 255u] << 16 | sBox[value >> 24 & 255u] << 24);
        return result;
    }

    private uint[,] GenerateWorkingKey(byte[] key, bool encrypting)
    {
        // Only 16-, 24- and 32-byte keys pass; any other word count throws before any field
        // changes.
        int keyWords = key.Length / 4;
        switch (keyWords)
        {
            case 4:
            case 6:
            case 8:
                break;
            default:
                throw new ArgumentException(StringResolver.GetString(-997477710));
        }
        rounds = keyWords + 6;
        // Row r holds the four words XORed in at round r.
        uint[,] keySchedule = new uint[rounds + 1, 4];
        int word = 0;
        // Copies the key itself into the first keyWords words; word w sits at row w >> 2, column w
        // & 3.
        for (int i = 0; i < key.Length; i += 4)
        {
            keySchedule[word >> 2, word & 3] = LittleEndianConverter.ReadUInt32LittleEndian(key, i);
            word++;
        }
        // Parsed as (rounds + 1) << 2; a 16-byte key gives 11 * 4 = 44 words, so the loop below
        // derives words 4 to 43.
        int total = rounds + 1 << 2;
        for (int i = keyWords; i < total; i++)
        {
            uint temp = keySchedule[i - 1 >> 2, i - 1 & 3];
            // Every keyWords-th word is rotated one byte, substituted and XORed with a round
            // constant; with 32-byte keys the word halfway through each group also gets a plain
            // SubWord.
            if (i % keyWords == 0)
            {
                temp = SubWord(Shift(temp, 8)) ^ roundConstants[i / keyWords - 1];
            }
            else if (keyWords > 6 && i % keyWords == 4)
            {
                temp = SubWord(temp);
            }
            // Each new word is the word keyWords back XORed with the adjusted previous word.
            keySchedule[i >> 2, i & 3] = keySchedule[i - keyWords >> 2, i - keyWords & 3] ^ temp;
        }
        // For decryption, rows 1 to rounds - 1 go through InverseMixColumn so DecryptBlock can add
        // them right after its inverse table lookups; rows 0 and rounds are used without a column
        // mix and stay as they are.
        if (!encrypting)
        {
            for (int j = 1; j < rounds; j++)
            {
                for (int k = 0; k < 4; k++)
                {
                    keySchedule[j, k] = InverseMixColumn(keySchedule[j, k]);
                }
            }
        }
        return keySchedule;
    }

    public void Initialize(bool encrypting, CipherParameters parameters)
    {
        // Only a ByteBuffer carries a key; any other parameter type throws with its type name in
        // the message.
        ByteBuffer keyParameter = parameters as ByteBuffer;
        if (keyParameter == null)
        {
            throw new ArgumentException(StringResolver.GetString(-997477749) + parameters.GetType().Name);
        }
        // The schedule is built before the direction is stored, so a rejected key length leaves
        // both fields as they were.
        workingKey = GenerateWorkingKey(keyParameter.GetBytes(), encrypting);
        forEncryption = encrypting;
    }

    public string GetCipherName()
    {
        return StringResolver.GetString(-997477543);
    }

    public bool SupportsPartialBlocks()
    {
        return false;
    }

    public int GetBlockSize()
    {
        return 16;
    }

    public int TransformBlock(byte[] input, int inputOffset, byte[] output, int outputOffset)
    {
        if (workingKey == null)
        {
            throw new InvalidOperationException(StringResolver.GetString(-997477549));
        }
        // Each buffer needs a full 16 bytes from its offset; a short buffer throws before the
        // block fields change.
        if (inputOffset + 16 > input.Length)
        {
            throw new CryptographicException(StringResolver.GetString(-997477582));
        }
        if (outputOffset + 16 > output.Length)
        {
            throw new CryptographicException(StringResolver.GetString(-997477615));
        }
        UnpackBlock(input, inputOffset);
        if (forEncryption)
        {
            EncryptBlock(workingKey);
        }
        else
        {
            DecryptBlock(workingKey);
        }
        PackBlock(output, outputOffset);
        // Exactly one block is processed per call, so the return is always the block size.
        return 16;
    }

    /// <summary>
    /// Nothing is cleared: the key and direction stay set, and c0–c3 are overwritten by the next
    /// block.
    /// </summary>
    public void Reset()
    {
    }

    private void UnpackBlock(byte[] bytes, int offset)
    {
        c0 = LittleEndianConverter.ReadUInt32LittleEndian(bytes, offset);
        c1 = LittleEndianConverter.ReadUInt32LittleEndian(bytes, offset + 4);
        c2 = LittleEndianConverter.ReadUInt32LittleEndian(bytes, offset + 8);
        c3 = LittleEndianConverter.ReadUInt32LittleEndian(bytes, offset + 12);
    }

    private void PackBlock(byte[] bytes, int offset)
    {
        LittleEndianConverter.WriteUInt32LittleEndian(c0, bytes, offset);
        LittleEndianConverter.WriteUInt32LittleEndian(c1, bytes, offset + 4);
        LittleEndianConverter.WriteUInt32LittleEndian(c2, bytes, offset + 8);
        LittleEndianConverter.WriteUInt32LittleEndian(c3, bytes, offset + 12);
    }

    private void EncryptBlock(uint[,] keySchedule)
    {
        // Initial round key from row 0, before any substitution.
        c0 ^= keySchedule[0, 0];
        c1 ^= keySchedule[0, 1];
        c2 ^= keySchedule[0, 2];
        c3 ^= keySchedule[0, 3];
        uint round = 1u;
        uint r0;
        uint r1;
        uint r2;
        uint r3;
        // Each pass runs two full rounds, alternating between r0–r3 and c0–c3. With 10 rounds the
        // passes cover rounds 1–2, 3–4, 5–6 and 7–8, leaving round at 9 for the code after the
        // loop; even round counts make 12 and 14 fit the same way.
        while (round < rounds - 1)
        {
            // Taking column n's low byte and the following columns' higher bytes shifts the rows;
            // the rotations place each table word in its byte position, and the round key is XORed
            // last.
            r0 = table[c0 & 255] ^ Shift(table[c1 >> 8 & 255], 24) ^ Shift(table[c2 >> 16 & 255], 16) ^ Shift(table[c3 >> 24 & 255], 8) ^ keySchedule[round, 0];
            r1 = table[c1 & 255] ^ Shift(table[c2 >> 8 & 255], 24) ^ Shift(table[c3 >> 16 & 255], 16) ^ Shift(table[c0 >> 24 & 255], 8) ^ keySchedule[round, 1];
            r2 = table[c2 & 255] ^ Shift(table[c3 >> 8 & 255], 24) ^ Shift(table[c0 >> 16 & 255], 16) ^ Shift(table[c1 >> 24 & 255], 8) ^ keySchedule[round, 2];
            r3 = table[c3 & 255] ^ Shift(table[c0 >> 8 & 255], 24) ^ Shift(table[c1 >> 16 & 255], 16) ^ Shift(table[c2 >> 24 & 255], 8) ^ keySchedule[round++, 3];
            c0 = table[r0 & 255] ^ Shift(table[r1 >> 8 & 255], 24) ^ Shift(table[r2 >> 16 & 255], 16) ^ Shift(table[r3 >> 24 & 255], 8) ^ keySchedule[round, 0];
            c1 = table[r1 & 255] ^ Shift(table[r2 >> 8 & 255], 24) ^ Shift(table[r3 >> 16 & 255], 16) ^ Shift(table[r0 >> 24 & 255], 8) ^ keySchedule[round, 1];
            c2 = table[r2 & 255] ^ Shift(table[r3 >> 8 & 255], 24) ^ Shift(table[r0 >> 16 & 255], 16) ^ Shift(table[r1 >> 24 & 255], 8) ^ keySchedule[round, 2];
            c3 = table[r3 & 255] ^ Shift(table[r0 >> 8 & 255], 24) ^ Shift(table[r1 >> 16 & 255], 16) ^ Shift(table[r2 >> 24 & 255], 8) ^ keySchedule[round++, 3];
        }
        // Round rounds - 1, done in full like an inner round.
        r0 = table[c0 & 255] ^ Shift(table[c1 >> 8 & 255], 24) ^ Shift(table[c2 >> 16 & 255], 16) ^ Shift(table[c3 >> 24 & 255], 8) ^ keySchedule[round, 0];
        r1 = table[c1 & 255] ^ Shift(table[c2 >> 8 & 255], 24) ^ Shift(table[c3 >> 16 & 255], 16) ^ Shift(table[c0 >> 24 & 255], 8) ^ keySchedule[round, 1];
        r2 = table[c2 & 255] ^ Shift(table[c3 >> 8 & 255], 24) ^ Shift(table[c0 >> 16 & 255], 16) ^ Shift(table[c1 >> 24 & 255], 8) ^ keySchedule[round, 2];
        r3 = table[c3 & 255] ^ Shift(table[c0 >> 8 & 255], 24) ^ Shift(table[c1 >> 16 & 255], 16) ^ Shift(table[c2 >> 24 & 255], 8) ^ keySchedule[round++, 3];
        // Final round uses sBox bytes only, with no column mix, and the last key row.
        c0 = sBox[r0 & 255] ^ (uint)sBox[r1 >> 8 & 255] << 8 ^ (uint)sBox[r2 >> 16 & 255] << 16 ^ (uint)sBox[r3 >> 24 & 255] << 24 ^ keySchedule[round, 0];
        c1 = sBox[r1 & 255] ^ (uint)sBox[r2 >> 8 & 255] << 8 ^ (uint)sBox[r3 >> 16 & 255] << 16 ^ (uint)sBox[r0 >> 24 & 255] << 24 ^ keySchedule[round, 1];
        c2 = sBox[r2 & 255] ^ (uint)sBox[r3 >> 8 & 255] << 8 ^ (uint)sBox[r0 >> 16 & 255] << 16 ^ (uint)sBox[r1 >> 24 & 255] << 24 ^ keySchedule[round, 2];
        c3 = sBox[r3 & 255] ^ (uint)sBox[r0 >> 8 & 255] << 8 ^ (uint)sBox[r1 >> 16 & 255] << 16 ^ (uint)sBox[r2 >> 24 & 255] << 24 ^ keySchedule[round, 3];
    }

    private void DecryptBlock(uint[,] keySchedule)
    {
        // Removes the last round key first, then works back through the schedule from row rounds.
        c0 ^= keySchedule[rounds, 0];
        c1 ^= keySchedule[rounds, 1];
        c2 ^= keySchedule[rounds, 2];
        c3 ^= keySchedule[rounds, 3];
        int round = rounds - 1;
        uint r0;
        uint r1;
        uint r2;
        uint r3;
        // Mirrors EncryptBlock: with 10 rounds the passes cover rounds 9–8, 7–6, 5–4 and 3–2,
        // leaving round 1 for the code after the loop.
        while (round > 1)
        {
            // Byte sources run the other way round the columns (c3, c2, c1 for column 0), which
            // undoes the row shift applied in encryption.
            r0 = inverseTable[c0 & 255] ^ Shift(inverseTable[c3 >> 8 & 255], 24) ^ Shift(inverseTable[c2 >> 16 & 255], 16) ^ Shift(inverseTable[c1 >> 24 & 255], 8) ^ keySchedule[round, 0];
            r1 = inverseTable[c1 & 255] ^ Shift(inverseTable[c0 >> 8 & 255], 24) ^ Shift(inverseTable[c3 >> 16 & 255], 16) ^ Shift(inverseTable[c2 >> 24 & 255], 8) ^ keySchedule[round, 1];
            r2 = inverseTable[c2 & 255] ^ Shift(inverseTable[c1 >> 8 & 255], 24) ^ Shift(inverseTable[c0 >> 16 & 255], 16) ^ Shift(inverseTable[c3 >> 24 & 255], 8) ^ keySchedule[round, 2];
            r3 = inverseTable[c3 & 255] ^ Shift(inverseTable[c2 >> 8 & 255], 24) ^ Shift(inverseTable[c1 >> 16 & 255], 16) ^ Shift(inverseTable[c0 >> 24 & 255], 8) ^ keySchedule[round--, 3];
            c0 = inverseTable[r0 & 255] ^ Shift(inverseTable[r3 >> 8 & 255], 24) ^ Shift(inverseTable[r2 >> 16 & 255], 16) ^ Shift(inverseTable[r1 >> 24 & 255], 8) ^ keySchedule[round, 0];
            c1 = inverseTable[r1 & 255] ^ Shift(inverseTable[r0 >> 8 & 255], 24) ^ Shift(inverseTable[r3 >> 16 & 255], 16) ^ Shift(inverseTable[r2 >> 24 & 255], 8) ^ keySchedule[round, 1];
            c2 = inverseTable[r2 & 255] ^ Shift(inverseTable[r1 >> 8 & 255], 24) ^ Shift(inverseTable[r0 >> 16 & 255], 16) ^ Shift(inverseTable[r3 >> 24 & 255], 8) ^ keySchedule[round, 2];
            c3 = inverseTable[r3 & 255] ^ Shift(inverseTable[r2 >> 8 & 255], 24) ^ Shift(inverseTable[r1 >> 16 & 255], 16) ^ Shift(inverseTable[r0 >> 24 & 255], 8) ^ keySchedule[round--, 3];
        }
        r0 = inverseTable[c0 & 255] ^ Shift(inverseTable[c3 >> 8 & 255], 24) ^ Shift(inverseTable[c2 >> 16 & 255], 16) ^ Shift(inverseTable[c1 >> 24 & 255], 8) ^ keySchedule[round, 0];
        r1 = inverseTable[c1 & 255] ^ Shift(inverseTable[c0 >> 8 & 255], 24) ^ Shift(inverseTable[c3 >> 16 & 255], 16) ^ Shift(inverseTable[c2 >> 24 & 255], 8) ^ keySchedule[round, 1];
        r2 = inverseTable[c2 & 255] ^ Shift(inverseTable[c1 >> 8 & 255], 24) ^ Shift(inverseTable[c0 >> 16 & 255], 16) ^ Shift(inverseTable[c3 >> 24 & 255], 8) ^ keySchedule[round, 2];
        r3 = inverseTable[c3 & 255] ^ Shift(inverseTable[c2 >> 8 & 255], 24) ^ Shift(inverseTable[c1 >> 16 & 255], 16) ^ Shift(inverseTable[c0 >> 24 & 255], 8) ^ keySchedule[round, 3];
        // Inverse substitution without a column mix, then the unmixed key row 0, restores the
        // plaintext words.
        c0 = inverseSBox[r0 & 255] ^ (uint)inverseSBox[r3 >> 8 & 255] << 8 ^ (uint)inverseSBox[r2 >> 16 & 255] << 16 ^ (uint)inverseSBox[r1 >> 24 & 255] << 24 ^ keySchedule[0, 0];
        c1 = inverseSBox[r1 & 255] ^ (uint)inverseSBox[r0 >> 8 & 255] << 8 ^ (uint)inverseSBox[r3 >> 16 & 255] << 16 ^ (uint)inverseSBox[r2 >> 24 & 255] << 24 ^ keySchedule[0, 1];
        c2 = inverseSBox[r2 & 255] ^ (uint)inverseSBox[r1 >> 8 & 255] << 8 ^ (uint)inverseSBox[r0 >> 16 & 255] << 16 ^ (uint)inverseSBox[r3 >> 24 & 255] << 24 ^ keySchedule[0, 2];
        c3 = inverseSBox[r3 & 255] ^ (uint)inverseSBox[r2 >> 8 & 255] << 8 ^ (uint)inverseSBox[r1 >> 16 & 255] << 16 ^ (uint)inverseSBox[r0 >> 24 & 255] << 24 ^ keySchedule[0, 3];
    }
}
