/*
 * Loads every file with an extension from a folder as objects, and saves one.
 */
using System.Collections.Generic;

namespace Joystix_Pro.Interfaces
{
    public interface IDirectorySerializerService
    {
        IEnumerable<T> GetAllFiles<T>(string directory, string extension) where T : class, new();
        bool ConvertAndSave(object item, string fullFilePath);
    }
}
