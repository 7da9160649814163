namespace Library.Logic.UpdateProviders;

/// <summary>
/// Event arguments carrying the current loading step.
/// </summary>
public class IsLoadingStepEventArgs: EventArgs {
	/// <summary>
	/// This property represents the step of loading.
	/// </summary>
	public int? LoadingStep { get; }

	/// <summary>
	/// This property represents the maximum step of loading.
	/// </summary>
	public int? LoadingMaxStep { get; }

	/// <summary>
	/// Creates the arguments with the given step and maximum step of loading.
	/// </summary>
	public IsLoadingStepEventArgs(int? loadingStep, int? loadingMaxStep) {
		// Either value may be null, and nothing ties them together, so a step above the maximum
		// passes through unchanged.
		LoadingStep = loadingStep;
		LoadingMaxStep = loadingMaxStep;
	}
}
