using System;
using System.IO;

namespace Joystix_Pro.Tests
{
    /// <summary>
    /// Gives each test a folder of its own under the temporary folder, deleted afterwards.
    /// </summary>
    public abstract class TempFolderTests : IDisposable
    {
        protected readonly string _folder = Path.Combine(Path.GetTempPath(), "Joystix" + Guid.NewGuid());

        protected TempFolderTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }
    }
}
