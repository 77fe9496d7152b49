// Stand-in for the bundle version native binding (BundleVersionBindings): the version of the game's assembly.
public class BundleVersionBindings
{
	public static string BundleVersion
	{
		get { return typeof(BundleVersionBindings).Assembly.GetName().Version.ToString(); }
	}
}
