/*
 * Declares a presenter tree node: its parent link, registration and staged setup calls.
 */
namespace UniRx

{
	public interface IPresenter
	{
		IPresenter Parent { get; }

		void RegisterParent(IPresenter parent);

		void InitializeCore();

		void StartCapturePhase();

		void Awake();
	}
}
