/*
 * Fetches news entries from the news service and turns them into display models with absolute
 * image URLs, parsed rich-text descriptions and user-specific placeholders filled in. GetNewsAsync
 * gathers targeting data from the current user (UTM source, test list names, feature usage), asks
 * for every news type, orders the entries and splits them into modal, popup and horizontal groups.
 * GetMaintenanceNewsAsync asks only for modal news without targeting and returns the single best
 * maintenance entry. Both report an empty service answer as a failed result rather than an empty
 * value.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Library.Analytics.Amplitude.Providers;
using Library.Api.BaseUrl;
using Library.Api.News.Requests;
using Library.Api.Users.Responses;
using Library.Domain.DTO;
using Library.Infrastructure;
using Library.Infrastructure.Extensions;
using Library.Logic.Helpers;
using Library.Logic.RegistrySettingsProvider;
using Library.Logic.Users;
using Library.Logic.Users.Models;
using Library.Services.News;
using Library.Wpf.PartedText.Builders;
using UtmParameters = Library.Analytics.Amplitude.Providers.UtmParameters;

namespace Library.Logic.News;

public class NewsProvider : INewsProvider
{
    private readonly INewsService _newsService;
    private readonly IUserProvider _userProvider;
    private readonly IPartedTextBuilder _partedTextBuilder;
    private readonly IBaseNewsUrlProvider _baseNewsUrlProvider;
    private readonly IUtmParametersProvider _utmParametersProvider;
    private readonly IRegistrySettingsProvider _registrySettingsProvider;

    public NewsProvider(
        INewsService newsService,
        IUserProvider userProvider,
        IPartedTextBuilder partedTextBuilder,
        IBaseNewsUrlProvider baseNewsUrlProvider,
        IUtmParametersProvider utmParametersProvider,
        IRegistrySettingsProvider registrySettingsProvider)
    {
        _newsService = newsService;
        _userProvider = userProvider;
        _partedTextBuilder = partedTextBuilder;
        _baseNewsUrlProvider = baseNewsUrlProvider;
        _utmParametersProvider = utmParametersProvider;
        _registrySettingsProvider = registrySettingsProvider;
    }

    public async Task<TryResult<TypedNewsInfo>> GetNewsAsync()
    {
        var userInfo = await _userProvider.GetUserInfoAsync().ConfigureAwait(false);
        // A failed user lookup is tolerated: the rest of the method runs with no user, so
        // targeting fields become null and placeholders get the default code.
        var user = userInfo.IsFaulted ? null : userInfo.Value;

        // The user's own UTM source wins; the UTM parameters provider is asked only when that
        // yields null, and its failure also leaves source null.
        var source = user?.Utm?.Source.NullIfEmpty();
        if (source == null)
        {
            var utmParameters = _utmParametersProvider.GetUtmParameters();
            source = (utmParameters.IsFaulted ? null : utmParameters.Value.UtmSource).NullIfEmpty();
        }

        // Null when there is no user or no test list names, so the service receives no list
        // filter.
        var accountTestListNames = user?.AccountTestListNames?.Select(listName => new ListRequest
        {
            ListName = listName,
        }).ToArray();

        // Feature usage is fetched only for registered users.
        var featureUsesResult = user?.IsRegistered == true
            ? await _userProvider.GetFeatureUsesAsync().ConfigureAwait(false)
            : (FeatureUsesResponse)null;

        var uses = (featureUsesResult.IsFaulted ? null : featureUsesResult.Value?.Uses)?
            .Select(used => new FeatureUsedRequest
            {
                Feature = used.Feature,
                FirstAt = used.FirstAt,
                LastAt = used.LastAt,
                Count = used.Count,
            })
            .ToArray();

        // The last news index stored in registry settings is passed along with every request.
        var latestEntry = _registrySettingsProvider.LastNewsIndex;
        var newsesTryResult = await _newsService.GetAsync(
                latestEntry,
                destination: NewsDestinationType.ClientAll,
                newsType: NewsType.All,
                utmSource: source,
                lists: accountTestListNames,
                featureUses: uses)
            .ConfigureAwait(false);

        if (newsesTryResult.IsFaulted)
        {
            // Service failures are passed on with their error, only the payload type changes.
            return newsesTryResult.ChangePayload();
        }

        if (!newsesTryResult.Value.Any())
        {
            return new Exception("Нет новых новостей").ToFailedTryResult();
        }

        // Critical items come first, then higher indexes. For example, indexes 3 and 5 (not
        // critical) and 2 (critical) come out as 2, 5, 3.
        var newses = newsesTryResult.Value
            .OrderByDescending(n => n.IsCritical)
            .ThenByDescending(n => n.Index)
            .ToArray();

        // Where keeps the sorted order inside each group; entries of any other type are dropped.
        // If none match, the groups are empty arrays and no failure is returned.
        var modalNews = newses
            .Where(n => n.Type == NewsType.Modal)
            .ToArray();

        var popupNews = newses
            .Where(n => n.Type == NewsType.Popup)
            .ToArray();

        var horizontalNews = newses
            .Where(n => n.Type == NewsType.Horizontal)
            .ToArray();

        var baseUrl = await _baseNewsUrlProvider.GetBaseUrlAsync().ConfigureAwait(false);

        // Every item is built with the same base URL and the same user, or with null when the user
        // lookup failed.
        var result = new TypedNewsInfo(
            modalNewsInfos: modalNews.Select(n => CreateNewsInfo(baseUrl, n, userInfo.IsFaulted ? null : userInfo.Value)).ToArray(),
            popupNewsInfos: popupNews.Select(n => CreateNewsInfo(baseUrl, n, userInfo.IsFaulted ? null : userInfo.Value)).ToArray(),
            horizontalNewsInfos: horizontalNews.Select(n => CreateNewsInfo(baseUrl, n, userInfo.IsFaulted ? null : userInfo.Value)).ToArray());

        return result;
    }

    public async Task<TryResult<NewsInfo>> GetMaintenanceNewsAsync()
    {
        var latestEntry = _registrySettingsProvider.LastNewsIndex;
        // No UTM source, lists or feature uses are sent, so this request does not depend on the
        // user.
        var newsesTryResult = await _newsService
            .GetAsync(latestEntry, NewsDestinationType.ClientAll, NewsType.Modal, null, null, null)
            .ConfigureAwait(false);

        if (newsesTryResult.IsFaulted)
        {
            return newsesTryResult.ChangePayload();
        }

        if (!newsesTryResult.Value.Any())
        {
            return new Exception("Нет новых новостей").ToFailedTryResult();
        }

        // The maintenance entry is chosen with the same ordering as GetNewsAsync, so a critical
        // entry beats a higher index.
        var currentNews = newsesTryResult.Value
            .Where(n => n.Type == NewsType.Modal && n.IsMaintenance)
            .OrderByDescending(n => n.IsCritical)
            .ThenByDescending(n => n.Index)
            .FirstOrDefault();

        if (currentNews == null)
        {
            return new Exception("Нет подходящей новости").ToFailedTryResult();
        }

        var baseUrl = await _baseNewsUrlProvider.GetBaseUrlAsync().ConfigureAwait(false);
        // The user is null here, so placeholders get the default referral code.
        var result = CreateNewsInfo(baseUrl, currentNews, null);

        return result;
    }

    private NewsInfo CreateNewsInfo(string baseUrl, NewsDto news, UserInfo userInfo)
    {
        if (news == null)
        {
            return null;
        }

        // The image path is resolved against the base URL by standard Uri rules: a base ending in
        // /news/ with img/a.png gives /news/img/a.png, but /news without the trailing slash gives
        // /img/a.png.
        var image = new Uri(new Uri(baseUrl), news.Image).ToString();
        // Placeholders are replaced before the text is split into parts, so the inserted codes
        // become part of the parsed text.
        var description = _partedTextBuilder
            .Build(ApplyReplaces(news.Description, userInfo))
            .ToArray();
        var englishDescription = _partedTextBuilder
            .Build(ApplyReplaces(news.EnglishDescription, userInfo))
            .ToArray();

        // Only the button text gets placeholder replacement; the button Uri is copied unchanged.
        var buttons = news
            .Buttons
            .Select(button => new NewsButtonInfo(ApplyReplaces(button.Text, userInfo), button.Uri))
            .ToArray();

        var result = new NewsInfo(
            index: news.Index,
            image: image,
            destination: news.Destination,
            description: description,
            englishDescription: englishDescription,
            isCritical: news.IsCritical,
            isMaintenance: news.IsMaintenance,
            delay: news.Delay,
            isShowOnExit: news.IsShowOnExit,
            buttons: buttons);

        return result;
    }

    private static string ApplyReplaces(string text, UserInfo userInfo)
    {
        // With no user, or a code that comes back null, the code "000000" is used, so placeholders
        // are always filled.
        var referralCode = userInfo?.ReferralCode.NullIfEmpty() ?? "000000";
        var encryptedCode = EncryptedCodeHelper.CreateEncryptedCode(referralCode);

        // String.Replace swaps every occurrence of each placeholder, not just the first.
        var result = text
            .Replace("{{referral-code}}", referralCode)
            .Replace("{{encrypted-code}}", encryptedCode);

        return result;
    }
}
