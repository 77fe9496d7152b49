/*
 * Keeps an in-game console of the last ten log messages and writes every message to a file under
 * the persistent data path. Unity log output reaches HandleLog through the registered callback,
 * which appends each message to the file and to a ring buffer. Exceptions also replace the
 * on-screen text and show the overlay with its two buttons. SendLog reads the file back, restarts
 * it empty and passes its contents to a mail client.
 */
using System;
using System.IO;
using UnityEngine;

public class ConsoleLog
{
    protected FSprite overlay;
    protected StreamWriter logfile;
    protected FPseudoHtmlText consoleexceptiontxt;
    protected int cursor;
    protected bool active;
    protected FContainer consolelogcontainer = new FContainer();
    /// <summary>
    /// Ring buffer of maxlines entries. The constructor pre-fills it with empty strings so indexing
    /// by cursor is valid from the first message.
    /// </summary>
    protected System.Collections.Generic.List<string> logtexts = new System.Collections.Generic.List<string>();
    protected int maxlines = 10;

    public ConsoleLog()
    {
        Active = false;
        // The callback is registered before InitInstance stores this object, so the Instance check
        // in HandleLog drops any message logged during construction.
        Application.RegisterLogCallback(HandleLog);
        for (int i = 0; i < maxlines; ++i)
        {
            logtexts.Add(string.Empty);
        }

        overlay = new FSprite("bgblack.png");
        overlay.anchorX = 0f;
        overlay.anchorY = 0f;
        overlay.x = -5f;
        overlay.y = -5f;
        overlay.width = Futile.screen.width + 10f;
        overlay.height = Futile.screen.height + 10f;
        overlay.alpha = 0.5f;
        consolelogcontainer.AddChild(overlay);

        consoleexceptiontxt = new FPseudoHtmlText("arial", 8, string.Empty, new FTextParams(), Futile.screen.width - 20f, PseudoHtmlTextAlign.Left);
        consoleexceptiontxt.x = Futile.screen.halfWidth;
        consoleexceptiontxt.y = Futile.screen.halfHeight;
        consolelogcontainer.AddChild(consoleexceptiontxt);

        var sendlog = new StdButton(Language.Get("Send Log"), true);
        var close = new StdButton(Language.Get("Close"), true);
        sendlog.SignalRelease += (b) => { SendLog(); };
        close.SignalRelease += (b) => { CloseException(); };
        sendlog.SetPosition(Futile.screen.width - sendlog.GetWidth(), sendlog.GetHeight());
        close.SetPosition(sendlog.GetWidth(), sendlog.GetHeight());
        consolelogcontainer.AddChild(sendlog);
        consolelogcontainer.AddChild(close);

        // CreateText replaces an existing file, so each new instance starts an empty log.
        logfile = File.CreateText(LogFileName);
    }

    private static ConsoleLog m_instance = null;

    public static ConsoleLog Instance
    {
        get { return m_instance; }
    }

    public static void InitInstance()
    {
        m_instance = new ConsoleLog();
    }

    public bool Active
    {
        get { return active; }
        // The container is detached on every assignment and reattached only for true, so false
        // hides the console and true rebuilds the text before showing it.
        set 
        { 
            Futile.stage.RemoveChild(consolelogcontainer);
            active = value;
            if (active == true)
            {
                UpdateText();
                Futile.stage.AddChild(consolelogcontainer);
            }
        }
    }

    public string LogFileName
    {
        get
        {
            return Application.persistentDataPath + "/log";
        }
    }

    protected void UpdateText()
    {
        string txt = string.Empty;
        // Reads from cursor, the oldest slot, round to the newest. After 12 messages cursor is 2,
        // so slots 2..9 then 0..1 show messages 3 to 12 in order.
        for (int a = 0; a < maxlines; ++a)
        {
            txt += logtexts[(cursor + a) % maxlines] + "\n";
        }

        consoleexceptiontxt.SetText(txt);
        consoleexceptiontxt.y = Futile.screen.height - (consoleexceptiontxt.height / 2f);
    }

    protected void DebugLog(string text)
    {
        // Flushing after each line keeps the file current even if the writer is never closed.
        logfile.Write(text + "\n");
        logfile.Flush();
        logtexts[cursor] = text;

        // Advance after writing, so cursor always points at the next slot to overwrite, which is
        // also the oldest, before the text is rebuilt from it.
        cursor = (cursor + 1) % maxlines;

        if (consoleexceptiontxt.isVisible && consoleexceptiontxt.stage != null)
        {

            UpdateText();

        }
    }

    protected void HandleLog(string logString, string stackTrace, LogType type)
    {
        if (Instance == null) return;

        switch (type)
        {
            // The message and the stack trace become two buffer entries, and the label shows both
            // in full until the next rebuild.
            case LogType.Exception:
                Instance.DebugLog(logString);
                Instance.DebugLog(stackTrace);
                consoleexceptiontxt.SetText(logString + "\n" + stackTrace);
                Futile.stage.AddChild(consolelogcontainer);
                break;
            default:
                Instance.DebugLog(logString);
                break;
        }
    }

    public static void Log(string text)
    {
        Debug.Log(text);
    }

    protected string DumpLogFile()
    {
        // The writer is closed so the file can be read, then recreated, which empties the log
        // after each dump.
        logfile.Close();
        StreamReader logfilereader = new StreamReader(LogFileName);
        string logfiledump = logfilereader.ReadToEnd();
        logfilereader.Close();

        logfile = File.CreateText(LogFileName);

        return logfiledump;
    }

    public void CloseException()
    {
        Futile.stage.RemoveChild(consolelogcontainer);
    }

    public void SendLog()
    {
        Log("SendLog");
        Futile.stage.RemoveChild(consolelogcontainer);
        string logdump = Instance.DumpLogFile();
        string email = "bugs@game-studio.example";
        string subject = MyEscapeURL("[PixelCarsLog]");
        // The body carries the bundle version, the profile's game-center id and the whole log
        // dump; subject and body are escaped separately so they fit the mailto query.
        string body = MyEscapeURL("Please describe the bug here: \n\n\n----" + BundleVersionBindings.BundleVersion + "\n" + Main.Instance.Profile.GamecenterId + "\n\n" + logdump);
        Application.OpenURL("mailto:" + email + "?subject=" + subject + "&body=" + body);
    }

    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+", "%20");
    }
}
