using System.IO;
using System.Text;
using Library.Data.CacheFolderProvider;
using Library.Data.Providers.ItemPath;
using Library.Domain.Models;
using Library.Infrastructure.IO;
using Library.Logic.MaxVersionParser;
using Library.Logic.TrianglesNumberParser;
using Xunit;

namespace Library.Tests;

public class ComplaintsParsersTests : IDisposable
{
    private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "parsers-" + Guid.NewGuid())).FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public async Task ParsersReadMaxVersionOfCachedSceneAndTriangles()
    {
        var directoryProvider = new DirectoryProvider();
        var fileProvider = new FileProvider(directoryProvider);
        var pathProvider = new PathProvider(directoryProvider);
        var cacheFolderProvider = new CacheFolderProvider();
        await cacheFolderProvider.SetFolderAsync(_folder);
        var parser = new MaxVersionParser(fileProvider, pathProvider, new ItemPathProvider(fileProvider, pathProvider, directoryProvider, cacheFolderProvider), cacheFolderProvider);
        var scene = "Scene\r\nSaved As Version: 24,5\r\nFaces:   1200\r\nFaces: 7\r\n";
        Directory.CreateDirectory(Path.Combine(_folder, "Cache", "m1", "Model"));
        File.WriteAllText(Path.Combine(_folder, "Cache", "m1", "Model", "chair.max"), scene);

        Assert.Equal(2022, await parser.ParseVersionAsync(new ModelItem { Id = "m1", Type = ItemType.Model, State = ItemState.Cached }));
        Assert.Null(await parser.ParseVersionAsync(new ModelItem { Id = "m1", Type = ItemType.Model, State = ItemState.NotCached }));
        Assert.Null(await parser.ParseVersionAsync(new ModelItem { Id = "m2", Type = ItemType.Model, State = ItemState.Cached }));
        Assert.Null(parser.ParseVersion(Encoding.UTF8.GetBytes("Saved As Version: none")));
        Assert.Equal(1200, new TrianglesNumberParser().ParseNumber(Encoding.UTF8.GetBytes(scene)));
        Assert.Null(new TrianglesNumberParser().ParseNumber(Encoding.UTF8.GetBytes("Faces: 99999999999")));
        Assert.Null(new TrianglesNumberParser().ParseNumber(null));
    }
}
