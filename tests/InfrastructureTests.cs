/*
 * Tests infrastructure helpers in three classes. One class checks the hardware id and OS queries.
 * Another checks copying, moving and temp cleanup with the real file system under the system temp
 * folder. The third checks SingleExecuteHelper's per-key locking and waiting, PartsExecuteHelper's
 * and WaitAllByPartsAsync's limit on how many tasks run at once, the crypto helpers, and cached
 * enum descriptions. SingleExecuteHelper keeps its state per key string, so each test uses fresh
 * GUID keys to avoid clashes.
 */
using System.IO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Infrastructure.Identity;
using Library.Infrastructure.IO;
using Library.Infrastructure.OperationSystem;
using Xunit;

namespace Library.Tests;

public class InfrastructureTests
{
    [Fact]
    public async Task HardwareIdIsAGuidKeptAcrossCalls()
    {
        var provider = new IdentityProvider(new HardwareParametersProvider());
        var first = await provider.GetHardwareIdAsync();

        Assert.True(Guid.TryParse(first, out _));
        // A second call returns the first id, and the same string is stored in the registry as
        // HardwareId under the settings key.
        Assert.Equal(first, await provider.GetHardwareIdAsync());
        Assert.Equal(first, Microsoft.Win32.Registry.GetValue(Library.Common.RegistryTokens.RegistrySettingsKey, "HardwareId", null));
        var os = new OsInfoProvider();
        Assert.NotNull(os.GetName());
        Assert.NotNull(os.GetProcessorName());
    }
}

public class FileSystemTests
{
    private readonly DirectoryProvider _directories = new();
    private readonly FileProvider _files;

    public FileSystemTests() => _files = new FileProvider(_directories);

    [Fact]
    public async Task FoldersAreCopiedWithProgressMovedAndSearched()
    {
        var root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        var source = Path.Combine(root, "source");
        _directories.CreateDirectoryIfMissing(Path.Combine(source, "sub"));
        _files.WriteAllText(Path.Combine(source, "a.txt"), "a");
        _files.WriteAllText(Path.Combine(source, "sub", "b.txt"), "b");
        var progress = new List<int>();

        // SyncProgress adds each report on the calling thread, unlike Progress<T>, which posts to
        // a captured context, so the list holds the reports when the copy returns.
        var copied = await _directories.CopyDirectoriesAndFilesAsync(source, Path.Combine(root, "copy"), progress: new SyncProgress(progress));
        // The missing "new" parent of the destination is created by the move, as the read below
        // shows.
        var moved = _directories.Move(Path.Combine(root, "copy"), Path.Combine(root, "new", "moved"));

        Assert.False(copied.IsFaulted);
        Assert.NotEmpty(progress);
        Assert.False(moved.IsFaulted);
        Assert.Equal("b", _files.ReadAllText(Path.Combine(root, "new", "moved", "sub", "b.txt")));
        // A folder with only top-level files is copied to a new destination too.
        Assert.False((await _directories.CopyDirectoriesAndFilesAsync(Path.Combine(source, "sub"), Path.Combine(root, "flat"))).IsFaulted);
        Assert.Equal("b", _files.ReadAllText(Path.Combine(root, "flat", "b.txt")));
        // Moving a folder or a file that doesn't exist gives a faulted result, not an exception.
        Assert.True(_directories.Move(Path.Combine(root, "missing"), Path.Combine(root, "x")).IsFaulted);
        Assert.True(_files.Move(Path.Combine(root, "missing.txt"), Path.Combine(root, "x.txt")).IsFaulted);
        _directories.Delete(root);
    }

    [Fact]
    public async Task TempFolderIsTheApplicationsOwnAndIsCleaned()
    {
        var paths = new PathProvider(_directories);
        var temp = paths.GetTempPath();
        _directories.CreateDirectoryIfMissing(Path.Combine(temp, "leftover"));

        // Cleaning empties the application's folder under the system temp path but keeps the
        // folder itself.
        await paths.CleanTempAsync();

        Assert.StartsWith(Path.GetTempPath(), temp);
        Assert.True(_directories.Exists(temp));
        Assert.Empty(_directories.GetDirectories(temp));
        Assert.StartsWith(paths.GetLocalAppDataPath(), paths.GetLocalAppDataWithFolderPath());
    }

    private sealed class SyncProgress(List<int> values) : IProgress<int>
    {
        public void Report(int value) => values.Add(value);
    }
}

public class ExecutionTests
{
    [Fact]
    public async Task OneRunPerKeyAndWaitersGetItsResult()
    {
        var runs = 0;
        var gate = new TaskCompletionSource<int>();
        var key = Guid.NewGuid().ToString();

        // The first call holds the key until the gate completes. The second finds the key held,
        // waits and gets 42 instead of running, and ExecuteOrSkip skips its action, so runs stays
        // at 1.
        var first = SingleExecuteHelper.ExecuteOrWaitAsync(key, async () => { Interlocked.Increment(ref runs); return await gate.Task; });
        var second = SingleExecuteHelper.ExecuteOrWaitAsync(key, () => { Interlocked.Increment(ref runs); return Task.FromResult(-1); });
        SingleExecuteHelper.ExecuteOrSkip(key, () => Interlocked.Increment(ref runs));
        gate.SetResult(42);

        Assert.Equal(new[] { 42, 42 }, await Task.WhenAll(first, second));
        Assert.Equal(1, runs);

        // A run that ends without a result, with a result callback, still releases its waiters.
        var failing = new TaskCompletionSource<int>();
        // The key is held for a task that then faults. The waiter must finish within three
        // seconds, so a faulted run still unlocks the key.
        SingleExecuteHelper.ExecuteOrSkip(key, () => failing.Task, (int _) => Task.CompletedTask);
        var waiter = SingleExecuteHelper.WaitUnlockingAsync(key);
        failing.SetException(new InvalidOperationException());
        Assert.Same(waiter, await Task.WhenAny(waiter, Task.Delay(3000)));

        // Of two callers that come together to a free key, one holds it.
        for (var round = 0; round < 20000; round++)
        {
            // Each of the 20000 rounds uses a new key. The barrier releases both callers into
            // TryGetLock together, and exactly one may win.
            var free = Guid.NewGuid().ToString();
            var holders = 0;
            using var barrier = new Barrier(2);
            Parallel.For(0, 2, caller => { barrier.SignalAndWait(); if (SingleExecuteHelper.TryGetLock(free, out _)) Interlocked.Increment(ref holders); });
            Assert.Equal(1, holders);
        }
    }

    [Fact]
    public async Task PartsRunAtMostTheLoadAtOnceAndKeepOrder()
    {
        var running = 0;
        var most = 0;
        async Task<int> Work(int value)
        {
            var now = Interlocked.Increment(ref running);
            lock (this) most = Math.Max(most, now);
            await Task.Delay(20);
            Interlocked.Decrement(ref running);
            return value * 2;
        }

        // Across both calls at VeryHigh loading, at most 2 tasks run at once. Results come back in
        // input order: 0 to 9, each doubled.
        var results = await Enumerable.Range(0, 10).WaitAllByPartsAsync(Work, ThreadLoading.VeryHigh);
        await Task.WhenAll(Enumerable.Range(0, 6).Select(i => PartsExecuteHelper.ExecuteByPartsAsync("parts", () => Work(i), ThreadLoading.VeryHigh)));

        Assert.Equal(Enumerable.Range(0, 10).Select(i => i * 2), results);
        Assert.Equal(2, most);
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", CryptoHelper.GetMD5Hash("abc").ToLowerInvariant());
        Assert.True(CryptoHelper.IsShaHashValid(CryptoHelper.GetShaHash("abc")));
        // A SHA hash with an extra character appended no longer validates.
        Assert.False(CryptoHelper.IsShaHashValid(CryptoHelper.GetShaHash("abc") + "0"));

        // A failed part fails the wait of the overload without results.
        await Assert.ThrowsAsync<InvalidOperationException>(() => Enumerable.Range(0, 3).WaitAllByPartsAsync(i => i == 1 ? Task.FromException(new InvalidOperationException()) : Task.CompletedTask, ThreadLoading.VeryHigh));
    }

    /// <summary>
    /// First and Same share the value 1, so three names cover two values.
    /// </summary>
    private enum Aliased { First = 1, Same = 1, Second = 2 }

    [Fact]
    public void EnumMembersSharingAValueHaveOneDescription()
    {
        // GetAll returns one entry per value, 2 here, and the description of Second is its name.
        Assert.Equal(2, CachedEnumDescription<Aliased>.GetAll().Count);
        Assert.Equal("Second", Aliased.Second.GetCachedDescription());
    }
}
