using System;
using System.IO;

/// <summary>   Turns failed HRESULT codes into exceptions. </summary>
internal static class
ExceptionThrower
{
    /// <summary>
    /// Throws when the HRESULT is not success.
    /// </summary>
    /// <exception cref="Exception">
    /// Thrown when one or more errors occur.
    /// </exception>
    /// <param name="hr">   The hr. </param>
    public static void
    ThrowForHResult(System.Int32 hr)
    { 
        // This is the HRESULT for a full disk, thrown as an IOException carrying the code; any
        // other non-zero code becomes a plain Exception.
        if (hr == -2147024784) //0x80070070
        {
            throw new IOException(StringResolver.GetString(1490414913) + hr.ToString(), hr);
        }
        if (hr != 0)
        {
            throw new Exception(StringResolver.GetString(1490414913) + hr.ToString());
        }
    }
}
