namespace Library.Wpf.Navigation;

/// <summary>
/// A target of navigation kept in the back stack.
/// </summary>
public interface INavigationType;
