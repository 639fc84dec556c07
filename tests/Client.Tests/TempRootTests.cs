using System;
using System.IO;

namespace Client.Tests
{
    /// <summary>Tests that work in a temporary local folder of their own (root), deleted after each test.</summary>
    public abstract class TempRootTests : IDisposable
    {
        protected readonly string root = Path.Combine(Path.GetTempPath(), "client-tests-" + Guid.NewGuid().ToString("N"));

        protected TempRootTests()
        {
            Directory.CreateDirectory(root);
        }

        public virtual void Dispose()
        {
            Directory.Delete(root, true);
        }
    }
}
