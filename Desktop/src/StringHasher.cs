/*
 * Hashes a string with two accumulators that multiply by 33 and XOR in a character, one over even
 * and one over odd positions, then mixes them.
 */
using System.Web;
using System.Timers;
using System.Web.Security;

using Dav = System.IO;
using reg = System.Runtime.InteropServices;
using gfx = System.Runtime.CompilerServices;

internal sealed class StringHasher
{
    public static int ComputeHash(string text)
    {
        int box = 5381; int an = box; for (int cmr = 0; cmr < text.Length; cmr += 2)
        {box = (box << 5) + box ^ text[cmr]; if (cmr == -1 + text.Length) break; an = (an << 5) + an ^ text[1 + cmr];}
        return box + an * 1566083941;
    }
}
