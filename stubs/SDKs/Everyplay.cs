// Stand-in for the Everyplay replay SDK (Everyplay): recording is not supported.
public class Everyplay
{
	public static bool IsRecordingSupported() { return false; }
	public static bool IsRecording() { return false; }
	public static void StartRecording() { }
	public static void StopRecording() { }
	public static void PauseRecording() { }
	public static void ResumeRecording() { }
	public static void PlayLastRecording() { }
	public static void SetMetadata(string key, object val) { }
}
