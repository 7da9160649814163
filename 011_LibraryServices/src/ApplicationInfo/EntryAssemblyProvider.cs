/*
 * Fetches the process entry assembly on first use and keeps it for later calls, using
 * double-checked locking so racing threads do one lookup.
 */
namespace Library.Services.ApplicationInfo
{
    using System.Diagnostics.CodeAnalysis;
    using System.Reflection;
    using System.Runtime.InteropServices;

    /// <inheritdoc cref="IEntryAssemblyProvider" />
    [SuppressMessage("ReSharper", "UnusedMember.Global")]
    public class EntryAssemblyProvider : IEntryAssemblyProvider
    {
        #region fields

        /// <summary>
        /// Static, so all instances share one lock, though each caches its own field.
        /// </summary>
        private static readonly object AssemblyLock = new object();
        private _Assembly _assembly;

        #endregion

        #region IEntryAssemblyProvider

        /// <inheritdoc />
        public _Assembly Get()
        {
            if (_assembly != null)
            {
                return _assembly;
            }

            lock (AssemblyLock)
            {
                // Checked again inside the lock because another thread may have set it while this
                // one waited.
                if (_assembly == null)
                {
                    // If this returns null, later calls repeat the lookup.
                    _assembly = Assembly.GetEntryAssembly();
                }
            }

            return _assembly;
        }

        #endregion
    }
}
