/*
 * Immutable INavigationType that holds a category item and a boolean, equal only when both values
 * match.
 */
using Library.Domain.Models;

namespace Library.Wpf.Navigation.Types;

public record NavigationCategory(CategoryItem Category, bool IsShowSubCategoriesItems) : INavigationType;
