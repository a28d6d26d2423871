/// <summary>A page that can clear the "copied" tooltips of its click-to-copy controls (the options dialog asks its shown page).</summary>
public interface IClearCastToolTip
{
	void ClearCastToolTip();
}
