using GalaSoft.MvvmLight.Messaging;
using Library.Domain.Models;
using Library.Wpf.Helpers;
using Library.Wpf.Navigation;
using Library.Wpf.Navigation.Types;
using Library.Wpf.PartedText;
using Library.Wpf.PartedText.Builders;
using Library.Wpf.PartedText.TextParts;
using Library.Wpf.Utils;
using Xunit;

namespace Library.Tests;

public class WpfTests
{
    private class RecordingViewModel : INavigableViewModel
    {
        public List<string> Calls { get; } = new();
        public void OnNavigated(INavigationType navigationType) => Calls.Add("to " + Name(navigationType));
        public void OnNavigatedBack(INavigationType navigationType) => Calls.Add("back " + Name(navigationType));
        private static string Name(INavigationType t) => ((NavigationCategory)t).Category.Name;
    }

    private static NavigationCategory Category(string name, bool sub = false) =>
        new(new CategoryItem { Name = name }, sub);

    [Fact]
    public void NavigationKeepsBackStackAndReturnsToPreviousScreen()
    {
        var service = new NavigationService();
        var viewModel = new RecordingViewModel();
        var a = Category("A");
        service.Navigate(a); // before Initialize: ignored
        Assert.Null(service.GetCurrentNavigate());

        service.Initialize(viewModel);
        Assert.Throws<InvalidOperationException>(() => service.Initialize(new RecordingViewModel()));
        service.Navigate(a);
        service.Navigate(a); // same screen: no new entry
        var b = Category("B");
        service.Navigate(b);
        service.Navigate(Category("B", sub: true)); // the flag makes another target
        Assert.True(service.CanGoBack());

        service.GoBack();
        Assert.Equal(new[] { "to A", "to B", "to B", "back B" }, viewModel.Calls);
        Assert.Same(a, service.GetCurrentNavigate());
        Assert.False(service.CanGoBack());
        service.GoBack(); // nothing to go back to
        Assert.Equal(4, viewModel.Calls.Count);

        Assert.Throws<InvalidOperationException>(() => service.CleanInitialize(new RecordingViewModel()));
        service.CleanInitialize(viewModel);
        Assert.Throws<InvalidOperationException>(() => service.GoBack());
        service.CleanBackStack();
        Assert.Null(service.GetCurrentNavigate());
    }

    // values: ignored hashes, edit any item, fix read owned item, hash, needs auth read public, needs auth edit, active, access
    private static object?[] Values(ItemAccessStatus access, bool editAny = false, bool authEdit = false,
        ItemActiveStatus active = ItemActiveStatus.Active, string hash = "h1", params object?[] rest) =>
        new object?[] { new List<string> { "ignored" }, editAny, false, hash, false, authEdit, active, access }.Concat(rest).ToArray();

    [Fact]
    public void ItemButtonVisibilityRules()
    {
        // Without edit authorization: hidden for approved items unless their hash is ignored,
        // and for partly read-only items unless any item may be edited.
        Assert.False(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.Approved)));
        Assert.True(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.Approved, hash: "ignored")));
        Assert.False(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.PartialReadOnly)));
        Assert.True(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.PartialReadOnly, editAny: true)));
        Assert.True(ItemButtonsHelper.CalculateButtonVisibility(true, true, Values(ItemAccessStatus.Approved)));
        // With edit authorization only a disabled item hides it.
        Assert.True(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.Approved, authEdit: true)));
        Assert.False(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.Free, authEdit: true, active: ItemActiveStatus.Disable)));
        // Trailing values must all equal lastParametersCanBe; a non-bool throws once reached.
        Assert.False(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.Free, rest: new object[] { true, false })));
        Assert.False(ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.Free, rest: new object[] { false, "x" })));
        Assert.Throws<InvalidOperationException>(() => ItemButtonsHelper.CalculateButtonVisibility(false, true, Values(ItemAccessStatus.Free, rest: "x")));
        Assert.Throws<InvalidOperationException>(() => ItemButtonsHelper.CalculateButtonVisibility(false, true, new object?[] { 1 }));

        // The mode rule opens an otherwise hidden button when the current mode matches.
        Assert.True(ItemButtonsHelper.CalculateButtonWithModeVisibility(false, true, "edit", false, Values(ItemAccessStatus.Approved, rest: "edit")));
        Assert.False(ItemButtonsHelper.CalculateButtonWithModeVisibility(false, true, "edit", true, Values(ItemAccessStatus.Approved, rest: "edit")));

        // Owner: own items unless disabled; private editors for suggested states only.
        Assert.True(ItemButtonsHelper.CalculateButtonOwnerVisibility(false, true, false, new object?[] { true, false, ItemActiveStatus.Active }));
        Assert.False(ItemButtonsHelper.CalculateButtonOwnerVisibility(false, true, false, new object?[] { true, false, ItemActiveStatus.Disable }));
        Assert.True(ItemButtonsHelper.CalculateButtonOwnerVisibility(false, true, true, new object?[] { true, false, ItemActiveStatus.Disable }));
        Assert.True(ItemButtonsHelper.CalculateButtonOwnerVisibility(false, true, false, new object?[] { false, true, ItemActiveStatus.SuggestedRemove }));
        Assert.False(ItemButtonsHelper.CalculateButtonOwnerVisibility(false, true, false, new object?[] { false, true, ItemActiveStatus.Active }));
        // Approvers always pass.
        Assert.True(ItemButtonsHelper.CalculateButtonAdminOrOwnerVisibility(false, true, false, new object?[] { true, false, false, ItemActiveStatus.Active }));
        Assert.False(ItemButtonsHelper.CalculateButtonAdminOrOwnerVisibility(false, true, false, new object?[] { false, false, true, ItemActiveStatus.Draft }));
    }

    private static string Show(IEnumerable<TextPartBase> parts) => string.Join("|", parts.Select(p => p switch
    {
        LinkPart link => $"[{link.Text}->{link.Link}]",
        TextPart text => text.Text,
        _ => "?"
    }));

    [Fact]
    public void PartedTextSplitsLinksFromText()
    {
        IPartedTextBuilder builder = new PartedTextBuilder();
        Assert.Equal("Plain news", Show(builder.Build("Plain news")));
        Assert.Equal("", Show(builder.Build("")));
        Assert.Equal("See |[site->http://127.0.0.1/a]| and |[site->http://127.0.0.1/a]|[b->u]| now",
            Show(builder.Build("See <link to=http://127.0.0.1/a>site</link> and <link to=http://127.0.0.1/a>site</link><link to=u>b</link> now")));
        // Another tag, or a link without a target, stays as text.
        Assert.Equal("<b>bold</b>|, |<link>x</link>", Show(builder.Build("<b>bold</b>, <link>x</link>")));
    }

    [Fact]
    public void SingleInstanceMutexAndDispatcherAdapter()
    {
        // Under Mono the IPC channel (ensureSecurity) and WPF are not available: the mutex, the
        // cleanup message and the dispatcher adapter on its own thread are what runs here.
        var key = "LibraryTests" + Guid.NewGuid().ToString("N");
        var messenger = new Messenger();
        var first = new SingleInstanceProvider(messenger, key);
        var second = new SingleInstanceProvider(messenger, key);
        Assert.True(first.IsFirstInstance);
        Assert.False(second.IsFirstInstance);
        messenger.Send(new CleanupSingleInstanceProviderMessage());

        var dispatcher = new DispatcherHelperAdapter();
        Assert.NotNull(dispatcher.UiDispatcher);
        var ran = false;
        dispatcher.CheckBeginInvokeOnUI(() => ran = true); // on the UI thread it runs at once
        Assert.True(ran);
        dispatcher.Reset();
        Assert.Null(dispatcher.UiDispatcher);
    }
}
