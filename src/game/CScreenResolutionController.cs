namespace game
{
	public class CScreenResolutionController {

		public static CScreenResolutionController Instance { get; } = new CScreenResolutionController();

		/// <summary>
		/// Set when the screen could not switch to a window; the settings then keep full screen.
		/// </summary>
		public bool IsFailWindowed;
	}
}
