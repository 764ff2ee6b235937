/*
 * Bit flags that combine by OR, so SHORTPATH with RAWPATH gives 0x5.
 */
using System;

namespace Joystix_Pro.GenericClasses
{
    [Flags]
    public enum SLGP_FLAGS
    {
        SLGP_SHORTPATH = 0x1,
        SLGP_UNCPRIORITY = 0x2,
        SLGP_RAWPATH = 0x4
    }
}
