namespace LorvaTia.ViewModel
{
	/// <summary>A window view model that shows dialogs inside itself, as modal controls over its content.</summary>
	public interface IModalControls
	{
		ModalControlsCollection ModalControls { get; }
	}

	public static class ModalControlsExtensions
	{
		/// <summary>Shows the control over the window's content until it is removed.</summary>
		public static void Show(this ModalControlsCollection controls, ModalControlItem item)
		{
			controls.Add(item);
		}
	}
}
