// ReSharper disable CommentTypo

namespace EvvaTo.Converters
{
    /// <summary>
    /// Holds no members; not usable as a binding converter as it stands.
    /// </summary>
    internal class RegistrationInfoConverter
    {
    }
}
