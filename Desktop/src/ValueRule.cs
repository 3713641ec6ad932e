/*
 * RPC client that accepts an optional timeout, maps error code and detail pairs from server
 * responses to specific exceptions, parses the site name as a list of integers, and inflates
 * deflate-compressed byte arrays.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;

public sealed partial class ValueRule : ViewRpcClient
{
    public ValueRule(string server, int port, string site = null, int? timeout = null)
        : base(server, port, site)
    {
        // Without a timeout argument the base Timeout is kept.
        if (timeout.HasValue)
            Timeout = timeout.Value;
    }
    public override bool ValidateResponse(string code, string detail) => ThrowForInvalidPair(code, detail);
    /// <summary>
    /// Splits on spaces and commas and skips empty parts, so "1, 2 3" gives [1, 2, 3] and a blank
    /// site name gives an empty array. int.Parse uses the current culture and throws on non-numeric
    /// parts.
    /// </summary>
    public int[] ParseIntArray() => GetSiteName().Trim().Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries)
                               .Select(part => int.Parse(part)).ToArray();

    public static bool ThrowForInvalidPair(string code, string detail)
    {
        // The message combines code and detail; the settings-saving branch below throws with the
        // detail alone.
        string message = StringResolver.GetString(1490375472) + code + StringResolver.GetString(1490417470) + detail;
        // Only the listed pairs throw, and every other pair returns false, so this method never
        // returns true.
        if (code == StringResolver.GetString(1490391644))
        {
            if (detail == StringResolver.GetString(1490375377))
                throw new lt(message);
            if (detail == StringResolver.GetString(1490375420))
                throw new lq(message);
            if (detail == StringResolver.GetString(1490375309))
                throw new lr(message);
            if (detail == StringResolver.GetString(1490375324))
                throw new lz(message);
            if (detail == StringResolver.GetString(1490375342))
                throw new lv(message);
            // Two different details map to the same exception.
            if (detail == StringResolver.GetString(1490375328) || detail == StringResolver.GetString(1490375239))
                throw new lw(message);
            if (detail == StringResolver.GetString(1490375278))
                throw new lu(message);
        }
        else if (code == StringResolver.GetString(1490375285))
            throw new lx(message);
        else if (code == StringResolver.GetString(1490391736))
        {
            // Settings are saved first and any error from the save is ignored, so the intended
            // exception is still thrown.
            try { Desktop.Settings.Save(true); } catch { }
            throw new ly(detail);
        }
        else if(code == StringResolver.GetString(1490391685) && detail == StringResolver.GetString(1490375309))
            throw new lr(message);
        return false;
    }

    public static byte[] Decompress(byte[] data)
    {
        using MemoryStream input = new MemoryStream(data);
        using DeflateStream inflater = new DeflateStream(input, CompressionMode.Decompress);
        using MemoryStream output = new MemoryStream();
        // DeflateStream expects raw deflate data with no zlib or gzip header, and the whole result
        // is buffered in memory.
        inflater.CopyTo(output);
        return output.ToArray();
    }
}
