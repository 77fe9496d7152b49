// Stand-in for the Prime31 plugin demo scene helper (KitchenSink): there is no demo scene to go back to.
public class KitchenSink
{
	public static void OnGUIBack() { }
}
