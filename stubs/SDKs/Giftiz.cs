// Stand-in for the Giftiz SDK (GiftizBinding): the Giftiz service cannot be reached.
public class GiftizBinding
{
	public enum GiftizButtonState { GiftizIsNew, GiftizIsAvailable, GiftizIsInaccessible }

	public static GiftizButtonState giftizButtonState { get { return GiftizButtonState.GiftizIsInaccessible; } }

	public static void buttonClicked() { }
	public static void missionComplete() { }
}
