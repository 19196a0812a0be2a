// Stand-in for the GooglePlayDownloader store plug-in (expansion files from the store).
// There is no store here: it says so and fetches nothing.
using UnityEngine;

public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return Application.platform == RuntimePlatform.Android; }
	public static void FetchOBB() { Debug.Log("GooglePlayDownloader: no store here, no expansion files fetched"); }
}
