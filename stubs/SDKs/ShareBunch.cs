// Stand-in for the ShareBunch Android share plugin (ShareBunch): the shared text is printed.
public class ShareBunch
{
	static readonly ShareBunch instance = new ShareBunch();

	public static ShareBunch GetInstance() { return instance; }

	public void ShareText(string text)
	{
		System.Console.Out.WriteLine("share: " + text);
	}
}
