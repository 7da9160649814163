namespace Library.Logic.UpdateProviders;

/// <summary>
/// Event arguments carrying whether the application is loading.
/// </summary>
public class IsLoadingEventArgs: EventArgs {
	/// <summary>
	/// This property represents whether the application is loading.
	/// </summary>
	public bool IsLoading { get; }

	/// <summary>
	/// Creates the arguments with the given loading state.
	/// </summary>
	public IsLoadingEventArgs(bool isLoading) => IsLoading = isLoading;
}
