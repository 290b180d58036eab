/*
 * Bit flags: All is 7, the sum of Phone, Tablet and Desktop.
 */
using System;

namespace Priveno.Net.Fp
{
    [Flags]
    public enum PlatformsSupported
    {
        None = 0,
        Phone = 1,
        Tablet = 2,
        Desktop = 4,
        All = 7
    }
}
