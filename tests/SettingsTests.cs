/*
 * Checks how the downloaded settings sheet and CSV data are parsed and stored, and defines
 * LocalWeb, the HTTP stub shared by the test files. The sheet tests serve tab-separated key and
 * value lines, start a Play and wait for "version" to appear in PlayerPrefs, then check each key's
 * stored type. The CSV test calls Data's loadcsv directly through a small subclass. A failed
 * download must store nothing, yet startup must carry on.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class SettingsTests
{
    [Fact]
    public void SheetSettingsLandInPlayerPrefsByType()
    {
        // The rows hold an integer, a decimal, "false", a lone dot and a dotted version, which the
        // assertions expect to be stored as int, float, int 0, string and string.
        using var web = new LocalWeb((path, body) => LocalWeb.Ok(
            "maxlives\t7\nspawndelaymax\t1.5\nadmob\tfalse\nmark\t.\nversion\t1.2.3\n"));
        var play = new Play();
        // The result of Until is not asserted here; if the sheet never arrives, the value checks
        // below fail instead.
        LocalWeb.Until(play, () => PlayerPrefs.HasKey("version"));
        Assert.Equal(7, PlayerPrefs.GetInt("maxlives"));
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("spawndelaymax"));
        // The default of 1 makes the assertion tell a stored 0 from a missing key, so "false" must
        // have been stored as int 0.
        Assert.Equal(0, PlayerPrefs.GetInt("admob", 1));
        Assert.Equal("1.2.3", PlayerPrefs.GetString("version"));
        // A single "." is kept as a string and is not read as a number.
        Assert.Equal(".", PlayerPrefs.GetString("mark"));
        Assert.True(Data.crosspromoactive);
    }

    [Fact]
    public void SheetDecimalsReadTheSameOnACommaLocale()
    {
        // In de-DE the decimal separator is a comma, so "1.5" only reads back as 1.5 if the sheet
        // is parsed without the current culture; finally restores the culture for the tests that
        // follow.
        var culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            using var web = new LocalWeb((path, body) => LocalWeb.Ok("spawndelaymax\t1.5\nversion\t1.2.3\n"));
            var play = new Play();
            LocalWeb.Until(play, () => PlayerPrefs.HasKey("version"));
            Assert.Equal(1.5f, PlayerPrefs.GetFloat("spawndelaymax"));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void CsvEndingWithANewlineOrWithAShortRowLoads()
    {
        // The car02 row lacks a name but keeps price 200 as an int, and the trailing newline adds
        // no third entry.
        var map = (Dictionary<string, object>)CsvData.Load("map,price,name\ncar01,100,Sedan\ncar02,200\n");
        Assert.Equal(200, ((Dictionary<string, object>)map["car02"])["price"]);
        Assert.Equal(2, map.Count);
        // With this header the loader returns a list; the short row "2" still becomes an entry
        // whose id is int 2.
        var list = (List<object>)CsvData.Load("id,name\n1,Ann\n2\n");
        Assert.Equal(2, list.Count);
        Assert.Equal(2, ((Dictionary<string, object>)list[1])["id"]);
    }

    /// <summary>
    /// Derives from Data so the tests can call its loadcsv with a fixed file name and false as the
    /// last argument.
    /// </summary>
    class CsvData : Data
    {
        public static object Load(string text) { return loadcsv(text, "test.csv", false); }
    }

    [Fact]
    public void FailedDownloadStoresNothingButStillCallsBack()
    {
        // A 500 status with a well-formed sheet body, so any stored value would show that the body
        // was read despite the failure.
        using var web = new LocalWeb((path, body) => (500, Encoding.UTF8.GetBytes("maxlives\t7\n")));
        var play = new Play();
        // BannerView being set is taken as the sign that startup carried on after the failed
        // download.
        Assert.True(LocalWeb.Until(play, () => global::Main.Instance.BannerView != null));
        Assert.False(PlayerPrefs.HasKey("maxlives"));
        Assert.False(Data.crosspromoactive);
    }
}

// An HTTP server on 127.0.0.1 for one test. While it lives, WWW_REWRITE sends the settings sheet,
// the game server and the promo host to it, each under a path named after the host
// ("/live.api.example/getuserid"); answer gets the path and the body and gives status and bytes.
sealed class LocalWeb : IDisposable
{
    /// <summary>
    /// Each host maps to the local URL plus its own host name, so the answer can tell them apart by
    /// path.
    /// </summary>
    static readonly string[] hosts = { "https://docs.google.com/", "https://live.api.example/", "https://beta.api.example/", "http://promo.example/" };
    readonly HttpListener http = new HttpListener();
    /// <summary>
    /// Captured at construction so that Dispose restores whatever rewrite was set before, including
    /// none.
    /// </summary>
    readonly string oldRewrite = Environment.GetEnvironmentVariable("WWW_REWRITE");

    public LocalWeb(Func<string, string, (int, byte[])> answer = null)
    {
        // Port 0 lets the OS pick a free port, which is read back and then handed to HttpListener
        // once the probe stops.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        http.Prefixes.Add(url);
        http.Start();
        // Entries take the form host=local URL plus host name plus slash, joined by ";", with
        // Play.NoOtherHost appended last.
        Environment.SetEnvironmentVariable("WWW_REWRITE", string.Join(";", hosts.Select(h => h + "=" + url + new Uri(h).Host + "/")) + ";" + Play.NoOtherHost);
        // Serves one request at a time in the background; the loop ends when GetContextAsync
        // throws after Dispose closes the listener.
        Task.Run(async () =>
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = await http.GetContextAsync(); } catch (Exception) { return; }
                // The body is read whole and URL-decoded before answer, so form bodies such as
                // "data={...}" compare as plain text.
                string body = new System.IO.StreamReader(c.Request.InputStream).ReadToEnd();
                // Without an answer, every request gets a 404 with an empty body.
                var (status, bytes) = answer == null ? (404, new byte[0]) : answer(c.Request.Url.AbsolutePath, WebUtility.UrlDecode(body));
                c.Response.StatusCode = status;
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
                c.Response.Close();
            }
        });
    }

    public static (int, byte[]) Ok(string text) { return (200, Encoding.UTF8.GetBytes(text)); }

    // Runs frames, with real time for the answers to come, until done holds (at most 5 s).
    public static bool Until(Play play, Func<bool> done)
    {
        // Up to 100 rounds of 50 ms real sleep plus 0.05 s of game time, about 5 s in all; done is
        // checked once more at the end so the last frame counts.
        for (int i = 0; i < 100 && !done(); i++)
        {
            Thread.Sleep(50);
            play.Wait(0.05f);
        }
        return done();
    }

    public void Dispose()
    {
        http.Close();
        Environment.SetEnvironmentVariable("WWW_REWRITE", oldRewrite);
    }
}
