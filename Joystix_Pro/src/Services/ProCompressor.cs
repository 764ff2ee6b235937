/*
 * Declares ProCompressor as a public class that has no members.
 */
using System.Diagnostics.CodeAnalysis;
using Joystix_Pro.Containers;
using Joystix_Pro.Enums;
using Joystix_Pro.Interfaces;
using Joystix_Pro.Stix;

namespace Joystix_Pro.Services
{
    public class ProCompressor
    {
    }
}
