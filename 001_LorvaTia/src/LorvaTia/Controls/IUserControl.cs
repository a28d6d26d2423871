namespace LorvaTia.Controls
{
	/// <summary>A control that puts the focus on its first input once it is shown.</summary>
	public interface IUserControl
	{
		void SetInitialFocus();
	}
}
