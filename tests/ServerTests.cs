/*
 * Runs the game's server requests against a LocalWeb stub and checks what reaches the saved
 * profile, PlayerPrefs, request callbacks and on-screen labels. Each test starts a stub with its
 * own answer, builds a Play whose before hook can seed a saved profile, then polls with
 * LocalWeb.Until until the expected state appears. The tests cover a successful user id answer, a
 * failing status and a device with no connection.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ServerTests
{
    /// <summary>
    /// A saved profile with a life count and an fbid, written before play starts; the first test
    /// checks that its fbid "123" is sent in the user id request.
    /// </summary>
    const string FbProfile = "{\"life\":5,\"fbid\":\"123\"}";

    /// <summary>
    /// Read through Main on each use, so assertions see whatever Profile instance Main holds at
    /// that moment.
    /// </summary>
    static Profile Profile { get { return global::Main.Instance.Profile; } }

    [Fact]
    public void UserIdAnswerIsSavedInTheProfile()
    {
        var asked = new List<string>();
        using var web = new LocalWeb((path, body) =>
        {
            asked.Add(path + " " + body);
            return LocalWeb.Ok("{\"userid\":\"u7\",\"value\":{\"email\":\"ann@mail.example\",\"user\":\"ann\",\"fbid\":\"123\",\"gcid\":\"G:9\"}}");
        });
        var play = new Play(before: () => PlayerPrefs.SetString("profile", FbProfile));
        Profile.RequestUserId(null);
        Assert.True(LocalWeb.Until(play, () => Profile.UserID == "u7"));
        // The sent body carries "localuser" and an empty gcid, not the answer's values, while the
        // next assertion shows that the answer's gcid reached the saved profile.
        Assert.Contains("/live.api.example/getuserid data={\"email\":\"localuser\",\"user\":\"localuser\",\"fbid\":\"123\",\"gcid\":\"\"}", asked);
        Assert.Contains("\"gcid\":\"G:9\"", PlayerPrefs.GetString("profile"));
    }

    [Fact]
    public void FailedAnswerReachesTheCallbackAndTheUserIdRequestTellsThePlayer()
    {
        // Every request gets status 500 with an empty body.
        using var web = new LocalWeb((path, body) => (500, new byte[0]));
        var play = new Play(before: () => PlayerPrefs.SetString("profile", FbProfile));
        Webrequest.RequestStatus? status = null;
        // A second, ordinary request checks that the failed status reaches its callback, apart
        // from the user id request.
        global::Main.Instance.SendJsonRequest("getmessages", "{}", (s, response, dico) => status = s);
        Profile.RequestUserId(null);
        Assert.True(LocalWeb.Until(play, () => play.Labels().Contains("Error connecting to server, Try again later")));
        Assert.Equal(Webrequest.RequestStatus.RequestFailed, status);
        Assert.Equal("", Profile.UserID);
    }

    [Fact]
    public void OfflineRequestsShowCouldNotConnectButVerifyIsStillSent()
    {
        var asked = new List<string>();
        using var web = new LocalWeb((path, body) => { asked.Add(path); return LocalWeb.Ok("{\"value\":1}"); });
        var play = new Play();
        Application.internetReachability = NetworkReachability.NotReachable;
        object answer = null;
        global::Main.Instance.SendJsonRequest("getmessages", "{}", (s, response, dico) => answer = dico);
        play.Wait(0.5f);
        Assert.Contains("Could not connect...", play.Labels());
        play.Tap("slicebtngreen.png");
        Assert.DoesNotContain("Could not connect...", play.Labels());
        // The verify request still reaches the stub while offline, whereas the last assertion
        // shows that getmessages never did.
        global::Main.Instance.SendJsonRequest("verify", "{}", (s, response, dico) => answer = dico);
        Assert.True(LocalWeb.Until(play, () => answer != null));
        Assert.Equal(1, Webrequest.GetDicoValue<int>(answer));
        // A null "value" entry reads back as the type's default, 0 for int.
        Assert.Equal(0, Webrequest.GetDicoValue<int>(new Dictionary<string, object> { { "value", null } }));
        Assert.DoesNotContain("/live.api.example/getmessages", asked);
    }
}
