/*
 * Immutable INavigationType that holds a collection item and a boolean, equal only when both
 * values match.
 */
using Library.Domain.Models;

namespace Library.Wpf.Navigation.Types;

public record NavigationCollection(CollectionItem Collection, bool IsShowSubCollectionsItems) : INavigationType;
