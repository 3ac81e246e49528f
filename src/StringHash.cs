/// <summary>
/// The string hash that the game's stored, compared and shared ids were made with: h = 31*h + c over the
/// UTF-16 chars, with int overflow, starting at 0 ("default" gives 1544803905). The runtime's own
/// string.GetHashCode differs from process to process, so it cannot stand in for this.
/// </summary>
public static class StringHash
{
	public static int Of(string s)
	{
		int h = 0;
		unchecked {
			foreach (char c in s)
				h = 31 * h + c;
		}
		return h;
	}
}
