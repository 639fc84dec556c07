/*
 * Converts bytes to base32 text and back. Each five bytes (40 bits) become eight characters of
 * five bits, and the last group is padded out to eight characters. The constructors store the
 * alphabet and pad character, then fill a reverse table from character code to alphabet index,
 * which every decoding step reads. Decode drops trailing whitespace and dashes and sets aside the
 * last eight significant characters as a final block. It decodes the full blocks before that block
 * inline, then passes the final block to DecodeBlock, whose pad positions decide how many bytes it
 * adds. Instance holds one codec built with the default constructor.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Obfuscated.Strings;

/// <summary>
/// Every constructor is protected, so code outside subclasses reaches a codec only through
/// Instance.
/// </summary>
internal class Base32Codec
{
    /// <summary>
    /// Alphabet
    /// </summary>
    private const string Base32Alphabet = "abcdefghijklmnopqrstuvwxyz234567";

    /// <summary>
    /// Padding char
    /// </summary>
    private const char PadChar = '=';

    /// <summary>
    /// Alphabet
    /// </summary>
    private readonly string alphabet;

    /// <summary>
    /// Padding char
    /// </summary>
    private readonly char padChar;

    /// <summary>
    /// Alphabet index lookup table
    /// </summary>
    private readonly byte[] lookUpIndex;

    /// <summary>
    /// Shared instance
    /// </summary>
    private static Base32Codec instance;

    /// <summary>
    /// Initializes a new instance of the <see cref="Base32Codec" /> class.
    /// </summary>
    protected Base32Codec() : this(StringTable.ka(), '=')
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Base32Codec"/> class.
    /// </summary>
    /// <param name="padChar">The padChar.</param>
    protected Base32Codec(char padChar) : this(StringTable.ka(), padChar)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Base32Codec"/> class.
    /// </summary>
    /// <param name="alphabet">The alphabet.</param>
    protected Base32Codec(string alphabet) : this(alphabet, '=')
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Base32Codec"/> class.
    /// </summary>
    /// <param name="alphabet">The alphabet.</param>
    /// <param name="padChar">The pad char.</param>
    protected Base32Codec(string alphabet, char padChar)
    {
        this.alphabet = alphabet;
        this.padChar = padChar;
        // The table is indexed directly by character code, so every alphabet character must be
        // below 128; codes that are not in the alphabet keep the entry at zero.
        this.lookUpIndex = new byte[128];

        // This runs last because it reads the alphabet field assigned above.
        this.BuildDecodeTable();
    }

    /// <summary>
    /// Base32 encode data
    /// </summary>
    /// <param name="plain">The plain.</param>
    /// <returns>Encoded data</returns>
    public virtual string Encode(byte[] plain)
    {
        // Empty input yields an empty string. The output length is always a multiple of eight:
        // eight characters for each started group of five bytes.
        var base32 = new StringBuilder();

        // Bytes past the last full group of five go to the switch below. For 12 bytes, remainder
        // is 2 and length is 10, so the loop encodes two full groups and case 2 handles the last
        // two bytes.
        var remainder = plain.Length % 5;
        var length = plain.Length - remainder;

        for (var i = 0; i < length; i += 5)
        {
            // The mask keeps each value in 0..255 as an int, so the shifts below work on plain bit
            // patterns.
            var b0 = plain[i] & 0xff;
            var b1 = plain[i + 1] & 0xff;
            var b2 = plain[i + 2] & 0xff;
            var b3 = plain[i + 3] & 0xff;
            var b4 = plain[i + 4] & 0xff;

#pragma warning disable 675

            // Each character takes the next five bits, high bits first. For example, b0 = 0xFF
            // gives (255 >> 3) & 31 = 31, the last alphabet character.
            base32.Append(this.alphabet[(b0 >> 3) & 0x1f]);
            // Joins the low three bits of b0 with the top two bits of b1; the & 0x1f drops the
            // bits of b0 that were shifted past five.
            base32.Append(this.alphabet[((b0 << 2) | (b1 >> 6)) & 0x1f]);
            base32.Append(this.alphabet[(b1 >> 1) & 0x1f]);
            base32.Append(this.alphabet[((b1 << 4) | (b2 >> 4)) & 0x1f]);
            base32.Append(this.alphabet[((b2 << 1) | (b3 >> 7)) & 0x1f]);
            base32.Append(this.alphabet[(b3 >> 2) & 0x1f]);
            base32.Append(this.alphabet[((b3 << 3) | (b4 >> 5)) & 0x1f]);

            // Eight characters use 8 × 5 = 40 bits, exactly the five bytes, so nothing carries
            // into the next group.
            base32.Append(this.alphabet[b4 & 0x1f]);
#pragma warning restore 675
        }

        // A remainder of zero adds nothing. Otherwise the tail bytes are encoded with zero bits
        // filling the last character, and pads bring the group to eight: one byte gives 2
        // characters and 6 pads, two give 4 and 4, three give 5 and 3, four give 7 and 1.
        switch (remainder)
        {
            case 1:
            {
                var k = plain[length] & 0xff;

                base32.Append(this.alphabet[(k >> 3) & 0x1f]);
                // The low three bits of the byte move up, leaving two zero bits at the bottom of
                // the second character.
                base32.Append(this.alphabet[(k << 2) & 0x1f]);
                base32.Append(this.padChar).Append(this.padChar).Append(this.padChar).Append(this.padChar).Append(this.padChar).Append(this.padChar);
                break;
            }

            case 2:
            {
                var b0 = plain[length] & 0xff;
                var b1 = plain[length + 1] & 0xff;

                base32.Append(this.alphabet[(b0 >> 3) & 0x1f]);
                base32.Append(this.alphabet[((b0 << 2) | (b1 >> 6)) & 0x1f]);
                base32.Append(this.alphabet[(b1 >> 1) & 0x1f]);
                base32.Append(this.alphabet[(b1 << 4) & 0x1f]);
                base32.Append(this.padChar).Append(this.padChar).Append(this.padChar).Append(this.padChar);
                break;
            }

            case 3:
            {
                var b0 = plain[length] & 0xff;
                var b1 = plain[length + 1] & 0xff;
                var b2 = plain[length + 2] & 0xff;

                base32.Append(this.alphabet[(b0 >> 3) & 0x1f]);
                base32.Append(this.alphabet[((b0 << 2) | (b1 >> 6)) & 0x1f]);
                base32.Append(this.alphabet[(b1 >> 1) & 0x1f]);
                base32.Append(this.alphabet[((b1 << 4) | (b2 >> 4)) & 0x1f]);
                base32.Append(this.alphabet[(b2 << 1) & 0x1f]);
                base32.Append(this.padChar).Append(this.padChar).Append(this.padChar);
                break;
            }

            case 4:
            {
                var b0 = plain[length] & 0xff;
                var b1 = plain[length + 1] & 0xff;
                var b2 = plain[length + 2] & 0xff;
                var b3 = plain[length + 3] & 0xff;

                base32.Append(this.alphabet[(b0 >> 3) & 0x1f]);
                base32.Append(this.alphabet[((b0 << 2) | (b1 >> 6)) & 0x1f]);
                base32.Append(this.alphabet[(b1 >> 1) & 0x1f]);
                base32.Append(this.alphabet[((b1 << 4) | (b2 >> 4)) & 0x1f]);
                base32.Append(this.alphabet[((b2 << 1) | (b3 >> 7)) & 0x1f]);
                base32.Append(this.alphabet[(b3 >> 2) & 0x1f]);
                base32.Append(this.alphabet[(b3 << 3) & 0x1f]);
                base32.Append(this.padChar);
                break;
            }
        }

        return base32.ToString();
    }

    /// <summary>
    /// Data Base32 decoding
    /// </summary>
    /// <param name="base32">The base32.</param>
    /// <returns>Decoded data</returns>
    public virtual byte[] Decode(string base32)
    {
        // A null argument throws at base32.Length. Input that is empty, or holds only whitespace
        // and dashes, returns an empty array at the count check below.
        var output = new List<byte>();

        var padIndex = base32.Length;

        // Walks back over trailing ignorable characters, so padIndex ends one past the last
        // significant character; pad characters count as significant and stay in the final block.
        while (padIndex > 0)
        {
            if (!this.IsIgnorable(base32[padIndex - 1]))
            {
                break;
            }

            padIndex--;
        }

        var index = 0;
        // The last eight significant characters are kept back for DecodeBlock, which handles
        // padding. Input with fewer than eight of them is completed with padding characters.
        var length = padIndex;
        var count = 0;
        // Walks back until eight significant characters are counted or the start is reached;
        // length ends at the first of them. For 16 letters with no whitespace, length is 8: the
        // loop below decodes characters 0 to 7 and the block takes characters 8 to 15.
        while (length > 0 && count < 8)
        {
            length--;
            if (!this.IsIgnorable(base32[length]))
            {
                count++;
            }
        }

        if (count == 0)
        {
            return output.ToArray();
        }

        var block = new char[8];
        var blockIndex = 0;
        for (var i = length; i < padIndex; i++)
        {
            if (!this.IsIgnorable(base32[i]))
            {
                block[blockIndex++] = base32[i];
            }
        }

        // A short input is completed with pads, so "ab" becomes "ab" plus six pad characters,
        // which DecodeBlock turns into one byte.
        while (blockIndex < 8)
        {
            block[blockIndex++] = this.padChar;
        }

        // Leading ignorable characters are skipped before the first full block.
        index = this.SkipWhitespace(base32, index, length);
        // Whitespace is skipped between characters before the final block; ignorable characters
        // inside the final block are dropped when it is collected above.
        while (index < length)
        {
            // Full blocks; the last block holding the padding is parsed after the loop
            var ch0 = this.lookUpIndex[base32[index++]];
            index = this.SkipWhitespace(base32, index, length);
            var ch1 = this.lookUpIndex[base32[index++]];
            index = this.SkipWhitespace(base32, index, length);
            var ch2 = this.lookUpIndex[base32[index++]];
            index = this.SkipWhitespace(base32, index, length);
            var ch3 = this.lookUpIndex[base32[index++]];
            index = this.SkipWhitespace(base32, index, length);
            var ch4 = this.lookUpIndex[base32[index++]];
            index = this.SkipWhitespace(base32, index, length);
            var ch5 = this.lookUpIndex[base32[index++]];
            index = this.SkipWhitespace(base32, index, length);
            var ch6 = this.lookUpIndex[base32[index++]];
            index = this.SkipWhitespace(base32, index, length);
            var ch7 = this.lookUpIndex[base32[index++]];

            // The five bytes are rebuilt from forty bits: ch0 supplies five bits and the top three
            // bits of ch1 complete the first byte. The byte cast drops whatever shifts past eight
            // bits; for ch1 << 6 below, that leaves only the low two bits of ch1.
            output.Add((byte)((ch0 << 3) | (ch1 >> 2)));
            output.Add((byte)((ch1 << 6) | (ch2 << 1) | (ch3 >> 4)));
            output.Add((byte)((ch3 << 4) | (ch4 >> 1)));
            output.Add((byte)((ch4 << 7) | (ch5 << 2) | (ch6 >> 3)));
            output.Add((byte)((ch6 << 5) | ch7));

            // Skips ignorable characters between blocks, so the loop condition sees the start of
            // the next significant block.
            index = this.SkipWhitespace(base32, index, length);
        }

        // The final block always yields one to five bytes; an empty input returns above.
        this.DecodeBlock(output, block[0], block[1], block[2], block[3], block[4], block[5], block[6], block[7]);

        return output.ToArray();
    }

    /// <summary>
    /// Parse 8 chars and add decoded bytes to list
    /// </summary>
    protected virtual int DecodeBlock(
        ICollection<byte> output, char b0, char b1, char b2, char b3, char b4, char b5, char b6, char b7)
    {
        // Checks pad positions from the earliest. A pad at b2 means two characters (10 bits) carry
        // one byte, a pad at b4 means four characters give two bytes, at b5 five give three, and
        // at b7 seven give four; no pad gives five. The return value is the count of bytes added,
        // which Decode does not use.
        if (b2 == this.padChar)
        {
            var ch0 = this.lookUpIndex[b0];
            var ch1 = this.lookUpIndex[b1];
            output.Add((byte)((ch0 << 3) | (ch1 >> 2)));
            return 1;
        }

        if (b4 == this.padChar)
        {
            var ch0 = this.lookUpIndex[b0];
            var ch1 = this.lookUpIndex[b1];
            var ch2 = this.lookUpIndex[b2];
            var ch3 = this.lookUpIndex[b3];
            
            output.Add((byte)((ch0 << 3) | (ch1 >> 2)));
            output.Add((byte)((ch1 << 6) | (ch2 << 1) | (ch3 >> 4)));
            return 2;
        }

        if (b5 == this.padChar)
        {
            var ch0 = this.lookUpIndex[b0];
            var ch1 = this.lookUpIndex[b1];
            var ch2 = this.lookUpIndex[b2];
            var ch3 = this.lookUpIndex[b3];
            var ch4 = this.lookUpIndex[b4];

            output.Add((byte)((ch0 << 3) | (ch1 >> 2)));
            output.Add((byte)((ch1 << 6) | (ch2 << 1) | (ch3 >> 4)));
            output.Add((byte)((ch3 << 4) | (ch4 >> 1)));
            return 3;
        }

        // Seven characters carry 35 bits. The first 32 make four bytes, and the low three bits of
        // ch6 are the zero fill that Encode writes.
        if (b7 == this.padChar)
        {
            var ch0 = this.lookUpIndex[b0];
            var ch1 = this.lookUpIndex[b1];
            var ch2 = this.lookUpIndex[b2];
            var ch3 = this.lookUpIndex[b3];
            var ch4 = this.lookUpIndex[b4];
            var ch5 = this.lookUpIndex[b5];
            var ch6 = this.lookUpIndex[b6];

            output.Add((byte)((ch0 << 3) | (ch1 >> 2)));
            output.Add((byte)((ch1 << 6) | (ch2 << 1) | (ch3 >> 4)));
            output.Add((byte)((ch3 << 4) | (ch4 >> 1)));
            output.Add((byte)((ch4 << 7) | (ch5 << 2) | (ch6 >> 3)));
            return 4;
        }

        {
            // With no pad, all eight characters are decoded exactly as in the full-block loop of
            // Decode.
            var ch0 = this.lookUpIndex[b0];
            var ch1 = this.lookUpIndex[b1];
            var ch2 = this.lookUpIndex[b2];
            var ch3 = this.lookUpIndex[b3];
            var ch4 = this.lookUpIndex[b4];
            var ch5 = this.lookUpIndex[b5];
            var ch6 = this.lookUpIndex[b6];
            var ch7 = this.lookUpIndex[b7];

            output.Add((byte)((ch0 << 3) | (ch1 >> 2)));
            output.Add((byte)((ch1 << 6) | (ch2 << 1) | (ch3 >> 4)));
            output.Add((byte)((ch3 << 4) | (ch4 >> 1)));
            output.Add((byte)((ch4 << 7) | (ch5 << 2) | (ch6 >> 3)));
            output.Add((byte)((ch6 << 5) | ch7));
            return 5;
        }
    }

    /// <summary>
    /// Skips ignorable characters starting at index
    /// </summary>
    protected int SkipWhitespace(string base32, int index, int length)
    {
        // Stops at length, so it never steps into the final block that Decode set aside; it
        // returns length when only ignorable characters remain.
        while ((index < length) && this.IsIgnorable(base32[index]))
        {
            index++;
        }

        return index;
    }

    /// <summary>
    /// Determines whether the character is skipped while decoding
    /// </summary>
    /// <param name="c">Char</param>
    /// <returns><c>true</c> for whitespace and dash characters</returns>
    protected bool IsIgnorable(char c)
    {
        // The default pad '=' is not in this set, so those pads are counted as significant
        // characters.
        switch (c)
        {
            case ' ':
            case '\t':
            case '\n':
            case '\r':
            case '-':
                return true;
        }
    
        return false;
    }

    /// <summary>
    /// Initialize Lookup Table
    /// </summary>
    protected void BuildDecodeTable()
    {
        // If a character appears twice in the alphabet, the later index wins.
        for (var i = 0; i < this.alphabet.Length; i++)
        {
            this.lookUpIndex[this.alphabet[i]] = (byte)i;
        }
    }

    /// <summary>
    /// Get Instance
    /// </summary>
    public static Base32Codec Instance
    {
        get
        {
            // The codec is created with the default constructor on first access and reused after
            // that.
            return instance ?? (instance = new Base32Codec());
        }
    }
}
