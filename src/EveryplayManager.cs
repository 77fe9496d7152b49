/*
 * Receives video-ad events by method name, logs each one, and uses them to decide whether a reward
 * action runs. A campaigns-ready event enables ShowVideo, which then holds the caller's action
 * until a video-completed event either runs it (if the video was not skipped) or discards it.
 */
using UnityEngine;

public class EveryplayManager : MonoBehaviour
{

    private System.Action _callback;
    /// <summary>
    /// Stays false until the campaigns-ready event, and nothing shown resets it, so a later fetch
    /// failure leaves it as it was.
    /// </summary>
    private bool _campaignsAvailable;

    static EveryplayManager m_instance = null;

    public static EveryplayManager Instance
    {
        get
        {
            return m_instance;
        }
    }
    void Awake ()
    {

    }

    public void ApplifierImpactCampaignsAvailable ()
    {
        Debug.Log ("IMPACT: CAMPAIGNS READY!");
        _campaignsAvailable = true;
    }

    public void ApplifierImpactCampaignsFetchFailed ()
    {
        Debug.Log ("IMPACT: CAMPAIGNS FETCH FAILED!");
    }

    public void ApplifierImpactOpen ()
    {
        Debug.Log ("IMPACT: OPEN!");
    }

    public void ApplifierImpactClose ()
    {
        Debug.Log ("IMPACT: CLOSE!");
    }

    public void ApplifierImpactVideoCompleted (string rewardItemKey, bool skipped)
    {
        Debug.Log ("IMPACT: VIDEO COMPLETE : " + rewardItemKey + " - " + skipped);

        // Only a watched video runs the callback, and each shown video runs it at most once.
        if (_callback != null && !skipped) {
            _callback ();
        }
        _callback = null;
    }

    public void ApplifierImpactVideoStarted ()
    {
        Debug.Log ("IMPACT: VIDEO STARTED!");
    }

    public void ShowVideo (System.Action cb)
    {
        Debug.Log ("ShowVideo " + _campaignsAvailable.ToString ());
        if (_campaignsAvailable) {
            // Replaces any action still pending from an earlier call; before campaigns are ready,
            // the action is dropped.
            _callback = cb;
        }
    }

    public void ShowVideo2 ()
    {
        Debug.Log ("ShowVideo2 " + _campaignsAvailable.ToString ());
        if (_campaignsAvailable) {
        }
    }
}
