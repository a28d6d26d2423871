namespace LorvaTia.Controls
{
	/// <summary>A window's resize grips: which corner or edge is dragged (GripAngleToCursorConverter picks the cursor).</summary>
	public static class ResizeGripWindow
	{
		public enum AngleGrip { None, Left, Top, Right, Bottom, Left_Top, Right_Top, Left_Bottom, Right_Bottom }
	}
}
