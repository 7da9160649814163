/*
 * Tests the archive code and the 3ds Max toolbar editor on files under a temp folder that xUnit
 * creates for each test instance and Dispose deletes recursively. MakeFolder builds a small model
 * tree and Corrupt derives a damaged copy of an archive. The tests pack, check, unpack and list
 * archives through SevenZCompressor and SevenZipArchiveExtractor and compare status strings,
 * results and extracted contents; one test edits a minimal .cuix file through
 * SettingsEditorService.
 */
using System.IO;
using System.Text;
using Library._3dsMax.Logic;
using Library.Archives;
using Library.Infrastructure.IO;
using Xunit;

namespace Library.Tests;

public class ArchivesTests : IDisposable
{
    private readonly string _folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "archives-" + Guid.NewGuid())).FullName;

    public void Dispose() => Directory.Delete(_folder, true);

    private string MakeFolder()
    {
        // Creating model/maps creates model too; Parent gives the model folder, which then gets
        // model.max and maps/wood.jpg.
        var source = Directory.CreateDirectory(Path.Combine(_folder, "model", "maps")).Parent.FullName;
        File.WriteAllText(Path.Combine(source, "model.max"), "scene");
        File.WriteAllText(Path.Combine(source, "maps", "wood.jpg"), "texture");
        return source;
    }

    private string Corrupt(string archive)
    {
        var bytes = File.ReadAllBytes(archive);
        // XOR with 0x5A changes each of the four bytes at offsets 34 to 37, so the archive must be
        // longer than 38 bytes; each call overwrites corrupt.7z in the temp folder.
        for (var i = 34; i < 38; i++) bytes[i] ^= 0x5A;
        var path = Path.Combine(_folder, "corrupt.7z");
        File.WriteAllBytes(path, bytes);
        return path;
    }

    [Fact]
    public void ToolbarButtonIsInsertedBeforeAnotherAndRemovedByPattern()
    {
        var cui = Path.Combine(_folder, "MaxUI.cuix");
        File.WriteAllText(cui, "<ADSK_CUI><CUIWindows><Window name=\"Main Toolbar\"><Items>"
            + "<Item actionID=\"undo\" tip=\"Undo\" /><Item actionID=\"redo\" tip=\"Redo\" /></Items></Window></CUIWindows></ADSK_CUI>");
        SettingsButtonData Button(string actionId) => new()
        {
            TypeId = "2", Type = "CTB_MACROBUTTON", Width = "0", Height = "0", ControlId = "0", MacroTypeId = "2",
            MacroType = "Library", ActionTableId = "647394", ImageId = "-1", ImageName = "lib", ActionId = actionId, Tip = "Library", Label = "Library"
        };

        // The anchor's Tip 'redo' matches the item whose tip is 'Redo', so the match ignores case,
        // and the new button goes in before that item, giving undo, OpenLibrary, redo.
        Assert.True(SettingsEditorService.InsertButton(cui, Button("OpenLibrary"), new SettingsButtonData { Tip = "redo" }));
        // A button that differs only in the case of its action id counts as already present, so
        // InsertButton returns false and adds nothing.
        Assert.False(SettingsEditorService.InsertButton(cui, Button("openlibrary")));
        // An anchor tip found nowhere throws, and the check of three items below shows that
        // nothing was inserted.
        Assert.Throws<InvalidOperationException>(() => SettingsEditorService.InsertButton(cui, Button("Other"), new SettingsButtonData { Tip = "none" }));
        var actions = System.Xml.Linq.XDocument.Load(cui).Descendants("Item").Select(item => (string)item.Attribute("actionID"));
        Assert.Equal(new[] { "undo", "OpenLibrary", "redo" }, actions);

        // A MacroType of 'library' removes the one button whose MacroType is 'Library', and
        // RemoveButton returns that count.
        Assert.Equal(1, SettingsEditorService.RemoveButton(cui, new SettingsButtonData { MacroType = "library" }));
        Assert.Equal(2, System.Xml.Linq.XDocument.Load(cui).Descendants("Item").Count());
        // Exactly one backup matching MaxUI_*_BackUp.cuix must exist, and it still holds the
        // inserted button.
        var backup = Assert.Single(Directory.GetFiles(_folder, "MaxUI_*_BackUp.cuix"));
        Assert.Contains("OpenLibrary", File.ReadAllText(backup));
    }

    [Fact]
    public void CompressorPacksUnpacksAndTestsArchives()
    {
        var library = Path.Combine(_folder, "7z.dll");
        File.WriteAllText(library, "");
        var compressor = new SevenZCompressor(library);
        var archive = Path.Combine(_folder, "model.7z");

        // Compress and Unpack report through strings: 'OK' on success, and other texts naming the
        // failure, as checked below.
        Assert.Equal("OK", compressor.Compress(MakeFolder(), archive));
        Assert.True(compressor.CheckArchive(archive));
        // The format comes from the content: a .bin name is renamed for the unpack and back.
        var renamed = Path.ChangeExtension(archive, ".bin");
        File.Move(archive, renamed);
        var target = Directory.CreateDirectory(Path.Combine(_folder, "out")).FullName;
        Assert.Equal("OK", compressor.Unpack(target, renamed, true));
        Assert.Equal("texture", File.ReadAllText(Path.Combine(target, "model", "maps", "wood.jpg")));
        Assert.True(File.Exists(renamed));
        // A file where the archive has a folder fails the unpack; the archive keeps its name.
        var blocked = Directory.CreateDirectory(Path.Combine(_folder, "blocked")).FullName;
        File.WriteAllText(Path.Combine(blocked, "model"), "");
        Assert.NotEqual("OK", compressor.Unpack(blocked, renamed, true));
        Assert.True(File.Exists(renamed));

        var corrupt = Corrupt(renamed);
        Assert.False(compressor.CheckArchive(corrupt));
        // Unpack checks the archive first, and a corrupt one yields 'CheckFaild', spelled as the
        // code returns it.
        Assert.Equal("CheckFaild", compressor.Unpack(target, corrupt, true));
        Assert.Equal("Source directory not exist", compressor.Compress(Path.Combine(_folder, "none"), archive));
    }

    private static SevenZipArchiveExtractor Extractor()
    {
        var directoryProvider = new DirectoryProvider();
        return new SevenZipArchiveExtractor(new FileProvider(directoryProvider), new PathProvider(directoryProvider), directoryProvider);
    }

    [Fact]
    public async Task FilesAndContentsArePackedIntoOneTempArchive()
    {
        var source = Path.Combine(MakeFolder(), "model.max");
        // One entry comes from a file on disk and one from bytes in memory; both are stored under
        // their destination names at the archive root.
        var archive = (await Extractor().CompressAsync(new[] { new FileByPath { SourceFilePath = source, DestinationFileName = "model.max" } },
            new[] { new FileByContent { SourceFileContent = Encoding.UTF8.GetBytes("{}"), DestinationFileName = "info.json" } })).GetValueOrThrow();

        Assert.EndsWith(".7z", archive);
        Assert.Equal(SevenZip.InArchiveFormat.SevenZip, InArchiveFormatOf(archive));
        // Sorting the names first keeps the test independent of the order of entries in the
        // archive.
        Assert.Equal(new[] { "info.json", "model.max" }, (await Extractor().GetFileNamesAsync(archive)).GetValueOrThrow().OrderBy(name => name));
        File.Delete(archive);

        // Two entries with the same destination name 'a' give a faulted result rather than one
        // overwriting the other.
        var duplicate = await Extractor().CompressAsync(null, new[] { new FileByContent { SourceFileContent = new byte[1], DestinationFileName = "a" }, new FileByContent { SourceFileContent = new byte[1], DestinationFileName = "a" } });
        Assert.True(duplicate.IsFaulted);

        var cancelled = Extractor().CompressAsync(null, null, new CancellationToken(true));
        // WhenAny waits up to five seconds without throwing, so a task that is not cancelled by
        // then fails the assertion instead of hanging the test.
        await Task.WhenAny(cancelled, Task.Delay(5000));
        Assert.True(cancelled.IsCanceled);
    }

    private static SevenZip.InArchiveFormat InArchiveFormatOf(string archive)
    {
        using var extractor = new SevenZip.SevenZipExtractor(archive);
        return extractor.Format;
    }

    /// <summary>
    /// Report adds to the list synchronously, so every value is present when ExtractAsync returns,
    /// unlike Progress&lt;T&gt;, which posts its callbacks.
    /// </summary>
    private class Recorder : IProgress<int>
    {
        public List<int> Values { get; } = new();
        public void Report(int value) => Values.Add(value);
    }

    [Fact]
    public async Task ArchiveIsExtractedWithProgressTestedListedAndReadByEntry()
    {
        // A 7z archive with a subfolder, as the 7z compressor makes it.
        var archive = Path.Combine(_folder, "item.7z");
        File.WriteAllText(Path.Combine(_folder, "7z.dll"), "");
        new SevenZCompressor(Path.Combine(_folder, "7z.dll")).Compress(MakeFolder(), archive);
        var extractor = Extractor();
        var target = Path.Combine(_folder, "out");
        var progress = new Recorder();

        Assert.True((await extractor.ExtractAsync(archive, target, progress)).GetValueOrThrow());
        // This archive reports exactly two values, 0 and then 50.
        Assert.Equal(new[] { 0, 50 }, progress.Values);
        Assert.Equal("scene", File.ReadAllText(Path.Combine(target, "model", "model.max")));
        // No destination means the current directory.
        Assert.True((await extractor.ExtractAsync(archive, null)).GetValueOrThrow());
        // The null destination put model/model.max under the working directory, which is cleaned
        // up so the folder does not stay behind after the test.
        Assert.Equal("scene", File.ReadAllText(Path.Combine("model", "model.max")));
        Directory.Delete("model", true);
        Assert.True((await extractor.CheckAsync(archive)).GetValueOrThrow());
        // The listing includes folder entries such as model/maps, with '/' between path parts.
        Assert.Contains("model/maps", (await extractor.GetFileNamesAsync(archive)).GetValueOrThrow());
        Assert.Equal("texture", Encoding.UTF8.GetString((await extractor.GetFileContentAsync(archive, "model/maps/wood.jpg")).GetValueOrThrow()));
        // The overload with a third argument, here null, returns the entry as text rather than
        // bytes.
        Assert.Equal("scene", (await extractor.GetFileContentAsync(archive, "model/model.max", null)).GetValueOrThrow());

        Assert.True((await extractor.GetFileContentAsync(archive, "model/none.max")).IsFaulted);
        // A corrupt archive gives a successful result holding false, whereas the missing archive
        // below gives a faulted one.
        Assert.False((await extractor.CheckAsync(Corrupt(archive))).GetValueOrThrow());
        Assert.True((await extractor.GetFileNamesAsync(Path.Combine(_folder, "none.7z"))).IsFaulted);
    }
}
