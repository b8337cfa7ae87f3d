// Stand-in for the Lzf plug-in (Lzf.LZF): real LZF compression and decompression.
using System;

namespace Lzf;

public class LZF
{
    private const int HashLog = 14;
    private const int MaxLiteral = 32;
    private const int MaxOffset = 8192;
    private const int MaxMatch = 264;

    public int Compress(byte[] input, int inputLength, byte[] output, int outputLength)
    {
        if (input == null || output == null) return 0;
        inputLength = Math.Min(inputLength, input.Length);
        outputLength = Math.Min(outputLength, output.Length);
        var table = new int[1 << HashLog];
        int ip = 0, op = 0, lit = 0;
        while (ip < inputLength - 2)
        {
            int h = Hash(input, ip);
            int r = table[h] - 1;
            table[h] = ip + 1;
            int off = ip - r - 1;
            if (r >= 0 && off < MaxOffset
                && input[r] == input[ip] && input[r + 1] == input[ip + 1] && input[r + 2] == input[ip + 2])
            {
                int max = Math.Min(MaxMatch, inputLength - ip), len = 3;
                while (len < max && input[r + len] == input[ip + len])
                {
                    len++;
                }
                if (!Literals(input, ip - lit, lit, output, ref op, outputLength)) return 0;
                lit = 0;
                // Back-reference: 3 bits length-2 (7 = extra byte follows), 13 bits offset-1.
                int code = len - 2;
                if (op + (code < 7 ? 2 : 3) > outputLength) return 0;
                output[op++] = (byte)((Math.Min(code, 7) << 5) | (off >> 8));
                if (code >= 7) output[op++] = (byte)(code - 7);
                output[op++] = (byte)off;
                for (int i = ip + 1; i < ip + len && i < inputLength - 2; i++)
                {
                    table[Hash(input, i)] = i + 1;
                }
                ip += len;
            }
            else
            {
                ip++;
                lit++;
            }
        }
        lit += Math.Max(inputLength - ip, 0);
        return Literals(input, inputLength - lit, lit, output, ref op, outputLength) ? op : 0;
    }

    public int Decompress(byte[] input, int inputLength, byte[] output, int outputLength)
    {
        if (input == null || output == null) return 0;
        inputLength = Math.Min(inputLength, input.Length);
        outputLength = Math.Min(outputLength, output.Length);
        int ip = 0, op = 0;
        while (ip < inputLength)
        {
            int ctrl = input[ip++];
            if (ctrl < 32)
            {
                int n = ctrl + 1;
                if (ip + n > inputLength || op + n > outputLength) return 0;
                Buffer.BlockCopy(input, ip, output, op, n);
                ip += n;
                op += n;
                continue;
            }
            int len = ctrl >> 5;
            if (len == 7 && ip < inputLength) len += input[ip++];
            if (ip >= inputLength) return 0;
            int r = op - ((ctrl & 0x1f) << 8) - input[ip++] - 1;
            len += 2;
            if (r < 0 || op + len > outputLength) return 0;
            for (int i = 0; i < len; i++)
            {
                output[op++] = output[r++];
            }
        }
        return op;
    }

    private static int Hash(byte[] d, int i)
    {
        return (int)((uint)((d[i] << 16) | (d[i + 1] << 8) | d[i + 2]) * 2654435761u >> (32 - HashLog));
    }

    private static bool Literals(byte[] input, int start, int count, byte[] output, ref int op, int outputLength)
    {
        while (count > 0)
        {
            int n = Math.Min(count, MaxLiteral);
            if (op + n + 1 > outputLength) return false;
            output[op++] = (byte)(n - 1);
            Buffer.BlockCopy(input, start, output, op, n);
            op += n;
            start += n;
            count -= n;
        }
        return true;
    }
}
