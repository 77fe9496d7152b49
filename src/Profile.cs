/*
 * Holds the player's profile as a string-keyed dictionary, together with friend data and local
 * queues of outgoing messages, message keys to erase and game ids to delete, and keeps them in
 * step with PlayerPrefs and with JSON server requests. Load reads the profile from the "profile"
 * preference, falls back to a one-line file under persistentDataPath, and builds a default profile
 * if either step fails; Save writes the profile back to PlayerPrefs. Friends is filled from two
 * sources: the Facebook list when Facebook finishes loading, and a server reply that maps Facebook
 * ids to user emails; either way the result is cached under "friendcache". Each queue sends a
 * snapshot and removes only those items after a successful reply, so items added in the meantime,
 * or items from a failed request, stay queued for the next call.
 */
using System;
using System.IO;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Runtime.InteropServices;

public class Profile
{
    /// <summary>
    /// Holds the callback that RequestUserId stores when neither a Facebook nor a Game Center id is
    /// set.
    /// </summary>
    protected System.Action<string> actionongcauth = null;
    
    /// <summary>
    /// Backing value for IsGamecenterAuthenticated; it starts false.
    /// </summary>
    protected bool isauthenticated = false;

    /// <summary>
    /// Hooks two EventManager events; OnEnterForeground has an empty body, so only the Facebook
    /// event has an effect.
    /// </summary>
    public Profile()
    {
        EventManager.Instance.OnFacebookLoaded += OnFacebookLoaded;
        EventManager.Instance.OnEnterForeGround += OnEnterForeground;
    }

    /// <summary>
    /// Exposes the raw store; every typed property below reads and writes keys of this same
    /// dictionary, so assigning a new one changes all of their values.
    /// </summary>
    public Dictionary<string, object> Dictionary { get { return profile; } set{ profile = value; } }
    protected Dictionary<string, object> profile = new Dictionary<string, object>();
    
    /// <summary>
    /// Keys are either Facebook ids (added in OnFacebookLoaded) or emails (added in
    /// GetIdFromFbIdResponse); each value is a dictionary with fields such as fbid, name and
    /// installed.
    /// </summary>
    public Dictionary<string, object> Friends
    {
        get { return friends; }
        set
        {
            friends = value;
        }
    }

    public List<object> FbFriends
    {
        get
        {
            return fbfriends;
        }
        // The list is kept by reference and sorted in place by each entry's "name" string, so the
        // caller's own list is reordered too; for example "Zoe", "Adam" becomes "Adam", "Zoe".
        // Every entry must be a dictionary with a "name" key.
        set
        {
            fbfriends = value;

            fbfriends.Sort(delegate(object a, object b)
            {
                Dictionary<string, object> pa = a as Dictionary<string, object>;
                Dictionary<string, object> pb = b as Dictionary<string, object>;

                string namea = pa["name"] as string;
                string nameb = pb["name"] as string;

                return namea.CompareTo(nameb);
            });
        }
    }
    /// <summary>
    /// Returns the live list, which ProfileGetResponse and GetMessages clear and refill, so a
    /// caller holding it sees later refills.
    /// </summary>
    public List<Dictionary<string, object>> Messages
    {
        get { return messagesreceived; }
    }
    
    /// <summary>
    /// Returns empty when the key is missing or null; any other stored value goes through ToString,
    /// so a number parsed from JSON comes back as its text.
    /// </summary>
    public string UserID
    {
        get
        {
            if (profile.ContainsKey("userid") && profile["userid"] != null)
            {
                return profile["userid"].ToString();
            }
            return string.Empty;
        }
        set { profile["userid"] = value; }
    }
    /// <summary>
    /// Username and Email fall back to "localuser" when unset, while the id properties fall back to
    /// empty; CreateDefaultProfile writes these fallbacks into a fresh profile.
    /// </summary>
    public string Username
    {
        get
        {
            if (profile.ContainsKey("user") && profile["user"] != null)
            {
                return profile["user"].ToString();
            }
            return "localuser";
        }
        set { profile["user"] = value; }
    }
    public string Email
    {
        get
        {
            if (profile.ContainsKey("email") && profile["email"] != null)
            {
                return profile["email"].ToString();
            }
            return "localuser";
        }
        set { profile["email"] = value; }
    }
    /// <summary>
    /// Fbid and GamecenterId return empty when unset; RequestUserId and GetMessages test both
    /// against empty to decide whether the player has any linked account.
    /// </summary>
    public string Fbid
    {
        get
        {
            if (profile.ContainsKey("fbid") && profile["fbid"] != null)
            {
                return profile["fbid"].ToString();
            }
            return string.Empty;
        }
        set { profile["fbid"] = value; }
    }
    public string GamecenterId
    {
        get
        {
            if (profile.ContainsKey("gcid") && profile["gcid"] != null)
            {
                return profile["gcid"].ToString();
            }
            return string.Empty;
        }
        set { profile["gcid"] = value; }
    }

    /// <summary>
    /// Reads with a default of 0 when the key is absent; CreateDefaultProfile seeds it with 20.
    /// </summary>
    public int Life 
    {
        get
        {
            return DictionaryExtensions.GetFieldValue<int>(profile, "life", 0);
        }
        set
        {
            profile["life"] = value;
        }
        
    }
    public bool IsGamecenterAuthenticated { get { return isauthenticated; } }
    
    /// <summary>
    /// Fallback source for Load, read only when the "profile" preference is empty; Save does not
    /// write to this path.
    /// </summary>
    protected string FileName
    {
        get { return Application.persistentDataPath + "/"+ "profile"; }
    }

    /// <summary>
    /// Fallback source for the friend cache, read only when the "friendcache" preference is empty.
    /// </summary>
    protected string FriendCacheFileName
    {
        get { return Application.persistentDataPath + "/" + "friendcache"; }
    }

    protected void OnEnterForeground()
    {
    }
    /// <summary>
    /// Merges every Facebook entry that carries an "installed" key into Friends under its Facebook
    /// id, then caches Friends as JSON. Entries without that key are skipped entirely.
    /// </summary>
    protected void OnFacebookLoaded()
    {    
        ConsoleLog.Log("OnFacebookLoaded");
        string mylist = string.Empty;
        foreach (object data in fbfriends)
        {
            Dictionary<string, object> val = data as Dictionary<string, object>;

            // Only the presence of the key counts; its value is never read.
            bool isInstalled = val.ContainsKey("installed") ? true : false;
            
            if (isInstalled)
            {
                string fullname = val["name"].ToString();
                string id = val["id"].ToString();

                mylist += fullname + " = " + id + "\n";

                object o;
                Dictionary<string, object> dico;
                if (friends.TryGetValue(id, out o))
                {
                    dico = o as Dictionary<string, object>;
                    // An existing entry is updated in place, so fields written elsewhere, such as
                    // email, are kept.
                    dico["fbid"] = id;
                    dico["name"] = fullname;
                    dico["installed"] = isInstalled;
                    
                }
                else
                {
                    // The added value is the same dictionary object held in FbFriends, so later
                    // changes made through either collection show in both.
                    val["fbid"] = id;
                    //Add friends if not already known
                    friends.Add(id, val);
                }
            }
        }

        //Save cache file
        if (friends.Count > 0)
        {
            // An empty map is never written, so an older cache survives rather than being cleared.
            PlayerPrefs.SetString("friendcache", friends.toJson());
        }
    }
    /// <summary>
    /// Handles the reply that pairs Facebook ids with user emails: each pair with a non-null "user"
    /// whose id appears in FbFriends creates or updates a Friends entry keyed by the email. The
    /// cache write and the reload below run even when the request failed.
    /// </summary>
    protected void GetIdFromFbIdResponse(Webrequest.RequestStatus s, string response, object jsonobject)
    {
         if (s == Webrequest.RequestStatus.RequestSucceeded)
         {
             Dictionary<string, object> dico = jsonobject as Dictionary<string, object>;
             
             //Merge friend list
             if (dico.ContainsKey("values"))
             {
                 List<object> fbidlist = dico["values"] as List<object>;

                 foreach(object data in fbidlist)
                 {
                     Dictionary<string, object> val = data as Dictionary<string, object>;
                     // Pairs with a null "user" have no email to key on and are skipped.
                     if (val["user"] != null)
                     {
                         string fbid = val["fbid"].ToString();
                         string email = val["user"].ToString();

                         foreach (object d in fbfriends)
                         {
                             Dictionary<string, object> fbfriend = d as Dictionary<string, object>;
                             string id = fbfriend["id"].ToString();

                             if (id == fbid)
                             {
                                 if (!friends.ContainsKey(email))
                                 {
                                     friends[email] = new Dictionary<string, object>();
                                 }

                                 Dictionary<string, object> realfriend = friends[email] as Dictionary<string, object>;

                                 realfriend["fbid"] = fbid;
                                 realfriend["name"] = fbfriend["name"].ToString();
                                 realfriend["email"] = email;
                                 // Unlike OnFacebookLoaded, Facebook friends without the
                                 // "installed" key are still stored here, just flagged false.
                                 realfriend["installed"] = fbfriend.ContainsKey("installed") ? true : false;
                                 
                                 // Only the first Facebook friend with a matching id is used.
                                 break;
                             }
                         }

                     }
                 }
             }
         }

         // Save cache file
         if (friends.Count > 0)
         {
             PlayerPrefs.SetString("friendcache", friends.toJson());
         }
         // Load replaces the profile and reloads Friends from the "friendcache" preference, which
         // was just written above whenever Friends was non-empty.
         Load();
    }
    /// <summary>
    /// On success, refills received messages when the reply has a "messages" key, then raises
    /// ProfileLoaded and ProfileChanged; on failure it falls back to a delayed Send. The loading
    /// screen closes in both cases.
    /// </summary>
    protected void ProfileGetResponse(Webrequest.RequestStatus s, string response, object jsonobject)
    {
        if (s == Webrequest.RequestStatus.RequestSucceeded)
        {
            Dictionary<string, object> dico = jsonobject as Dictionary<string, object>;

            if (dico.ContainsKey("messages"))
            {
                // Cleared only when the key is present, so a reply without messages keeps the
                // previous list.
                messagesreceived.Clear();
                
                List<object> messagelist= dico["messages"] as List<object>;

                foreach (object data in messagelist)
                {
                    Dictionary<string, object> msg = data as Dictionary<string, object>;
                    // Entries that are not dictionaries are dropped without notice.
                    if (msg != null)
                    {
                        messagesreceived.Add(msg);
                    }
                }

                EventManager.Instance.ReceiveMessages();
            }
            else
            {
                ConsoleLog.Log("No messages found");
            }
            
            EventManager.Instance.ProfileLoaded();
            EventManager.Instance.ProfileChanged();
        }
        else
        {
            Send(false);
        }

        Main.Instance.Loadingscreen.Close();
    }
    
    /// <summary>
    /// Always stops sendprofiletrigger first. With immediate true, ProfileSend runs directly;
    /// otherwise the trigger is started again, so repeated delayed calls share one trigger rather
    /// than adding more.
    /// </summary>
    public void Send(bool immediate = false)
    {
        sendprofiletrigger.Stop();
        
        if (immediate)
        {
            ProfileSend();
        }
        else
        {
            sendprofiletrigger.Start(1, false);
        }
    }

    protected void ProfileSend()
    {
    }

    /// <summary>
    /// On failure, shows a retry box whose OK button queues a delayed Send. Either way the profile
    /// is saved locally, so local edits persist even when the server rejected them.
    /// </summary>
    protected void ProfilePutResponse(Webrequest.RequestStatus s, string response, object jsonobject)
    {
        if (s == Webrequest.RequestStatus.RequestFailed)
        {
            ConsoleLog.Log("Profile Put Failed");

            Main.Instance.MessageBox.Show("stdmessagebox");

            Main.Instance.MessageBox.SetText("txt", "Error: No response from server, retry?");

            Main.Instance.MessageBox.SetActionOnButton("btnok", Language.Get("Ok"), delegate()
            {
                Send(false);
                Main.Instance.MessageBox.Close();
            });

            Main.Instance.MessageBox.SetActionOnButton("btncancel", Language.Get("Cancel"), delegate()
            {
                Main.Instance.MessageBox.Close();
            });
        }

        Save(); 
    }

    /// <summary>
    /// Reads username, email and Facebook id before Clear so they survive the reset; every other
    /// key, including userid and gcid, is dropped. On an empty profile the getters' fallbacks are
    /// written, giving user "localuser", email "localuser", an empty fbid and life 20.
    /// </summary>
    public void CreateDefaultProfile()
    {
        // Load can leave profile null after a parse returns null; without this guard the getters
        // below would fail on ContainsKey.
        if (profile == null)
        {
            profile = new Dictionary<string, object>();
        }

        ConsoleLog.Log("CreateDefaultProfile");

        string username = Username;
        string email = Email;
        string fbid = Fbid;

        profile.Clear();

        profile["user"] = username;
        profile["email"] = email;
        profile["fbid"] = fbid;
        profile["life"] = 20;
    }

    /// <summary>
    /// Prefers the preference and reads the file only when the preference is empty. A missing file,
    /// a read error or a null parse all end in CreateDefaultProfile. Friend cache errors are
    /// swallowed, leaving Friends as it was.
    /// </summary>
    public void Load()
    {
        ConsoleLog.Log(FileName);

        try
        {

            string profilejson = PlayerPrefs.GetString("profile");
            if (string.IsNullOrEmpty(profilejson))
            {
                StreamReader sr = new StreamReader(FileName);
                // Only the first line is read, so the file must hold its JSON on a single line.
                profilejson = sr.ReadLine();
                sr.Close();
            }
            ConsoleLog.Log("Profile Load: " + profilejson);
            profile = profilejson.dictionaryFromJson();

            if (profile == null)
            {
                // Throwing sends a null parse into the same catch as I/O errors.
                throw new System.Exception("Error loading profile");
            }
        }
        catch (Exception e)
        {
            ConsoleLog.Log(e.Message);
            CreateDefaultProfile();
        }

        //Attempt to load cache file
        try
        {
            string friendjson = PlayerPrefs.GetString("friendcache");
            if (string.IsNullOrEmpty(friendjson))
            {
                StreamReader sr = new StreamReader(FriendCacheFileName);
                friendjson = sr.ReadLine();
                sr.Close();
            }

            ConsoleLog.Log("FriendCache : " + friendjson);

            friends = friendjson.dictionaryFromJson();
        }
        catch (Exception)
        {
        }
    }

    public void Get()
    {
    }
    
    /// <summary>
    /// PlayerPrefs.Save flushes the preference to storage; the fallback file is left untouched.
    /// </summary>
    public void Save()
    {
        string profilejson = profile.toJson();
        ConsoleLog.Log("Profile Save : " + profilejson);

        PlayerPrefs.SetString("profile", profilejson);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With a Facebook or Game Center id, posts the identity fields to "getuserid". On success it
    /// overwrites userid and the four identity fields from the reply, saves, and passes the new id
    /// to the callback. Without either id no request is made and the callback is only stored.
    /// </summary>
    public void RequestUserId(System.Action<string> ongetuserid)
    {
        if (Fbid != string.Empty ||  GamecenterId != string.Empty)
        {
            Dictionary<string, object> _dictionary = new Dictionary<string, object>();
            // These values come from Main.Instance.Profile, not this object; they match only when
            // this instance is that profile.
            _dictionary["email"] = Main.Instance.Profile.Email;
            _dictionary["user"] = Main.Instance.Profile.Username;
            _dictionary["fbid"] = Main.Instance.Profile.Fbid;
            _dictionary["gcid"] = Main.Instance.Profile.GamecenterId;

            Main.Instance.SendJsonRequest("getuserid", _dictionary.toJson(),
                delegate(Webrequest.RequestStatus s, string response, object dico)
                {
                    if (s == Webrequest.RequestStatus.RequestSucceeded)
                    {
                        Dictionary<string, object> d = dico as Dictionary<string, object>;
                        UserID = d["userid"].ToString();

                        // The reply carries "userid" at top level and a "value" dictionary holding
                        // email, user, fbid and gcid.
                        Dictionary<string, object> udico = d["value"] as Dictionary<string, object>;
                        Email = udico["email"].ToString();
                        Username = udico["user"].ToString();
                        Fbid = udico["fbid"].ToString();
                        GamecenterId = udico["gcid"].ToString();

                        Save();

                        if (ongetuserid != null)
                        {
                            ongetuserid(UserID);
                            // Setting the captured parameter to null makes any second run of this
                            // delegate skip the callback.
                            ongetuserid = null;
                        }
                    }
                    else
                    {
                        ConsoleLog.Log("ERROR: getuserid Failed!");
                        Main.Instance.MessageBox.Show("simplemessage");
                        Main.Instance.MessageBox.SetText("txt", "Error connecting to server, Try again later");
                        Main.Instance.MessageBox.SetActionOnButton("btnok", "Ok", delegate()
                        {
                            Main.Instance.MessageBox.Close();
                        });
                    }
                }
                );
        }
        else
        {
            actionongcauth = ongetuserid;
        }
    }

    /// <summary>
    /// Asks GameCenterManager to load scores and friends.
    /// </summary>
    protected void OnGameCenterAuthenticated(object sender, System.EventArgs e)
    {
        GameCenterManager.Instance.LoadScores();
        GameCenterManager.Instance.LoadFriends();
    }
    #region Messages
    
    /// <summary>
    /// Queues a message from this player's email to remotefriend; nothing goes out until
    /// SendMessages.
    /// </summary>
    public void AddMessage(string remotefriend, string msgtype, Dictionary<string, object> msg)
    {
        Dictionary<string, object> d = new Dictionary<string, object>();
        d["type"] = msgtype;
        d["from"] = Email;
        d["to"] = remotefriend;
        d["value"] = msg;

        messagestosend.Add(d);
    }

    /// <summary>
    /// Sends every queued message in one request and keeps a copy, so the reply removes only what
    /// was sent. It then calls SendGameToDelete, which returns at once when no game deletions are
    /// queued.
    /// </summary>
    public void SendMessages()
    {
        if (messagestosend.Count > 0)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            // The live queue goes into the payload, but toJson serializes it now, before the
            // request is made.
            d["values"] = messagestosend;
            List<Dictionary<string, object>> sent = new List<Dictionary<string, object>>(messagestosend);
            
            Main.Instance.SendJsonRequest("sendmessage", d.toJson(), delegate(Webrequest.RequestStatus s, string response, object dico) { SendMessageResponse(s, response, dico, sent); });
        }

        SendGameToDelete(null);
    }
    
    /// <summary>
    /// Without any linked account, raises ReceiveMessages at once and keeps the current list.
    /// Otherwise it posts the identity with a lowercase MD5 check value, and on success replaces
    /// the received list. ReceiveMessages is raised whether or not the request succeeded.
    /// </summary>
    public void GetMessages()
    {
        if (Fbid == string.Empty &&  GamecenterId == string.Empty)
        {
            EventManager.Instance.ReceiveMessages();
            return;
        }
        
        Dictionary<string, object> d = new Dictionary<string, object>();
        d["user"] = Email;
        d["fbid"] = Fbid;
        d["gcid"] = GamecenterId;
        // The hashed text joins email, Game Center id and Facebook id with underscores in that
        // order, followed by a fixed suffix.
        d.Add("h", Webrequest.md5(Email+"_"+GamecenterId+"_"+Fbid+"_MESSAGES_SALT_PLACEHOLDER").ToLower());
        Main.Instance.SendJsonRequest("getmessages", d.toJson(),
                                               delegate(Webrequest.RequestStatus s, string response, object dico)
                                               {
                                                   if (s == Webrequest.RequestStatus.RequestSucceeded)
                                                   {
                                                       messagesreceived.Clear();

                                                       Dictionary<string, object> d2 = dico as Dictionary<string, object>;

                                                       List<object> messagelist = d2["messages"] as List<object>;

                                                       foreach (object data in messagelist)
                                                       {
                                                           Dictionary<string, object> msg = data as Dictionary<string, object>;
                                                           if (msg != null)
                                                           {
                                                               messagesreceived.Add(msg);
                                                           }
                                                       }
                                                   }
                                                   
                                                   EventManager.Instance.ReceiveMessages();
                                               }
                                               );
    }
    
    protected void SendMessageResponse(Webrequest.RequestStatus s, string response, object jsonobject, List<Dictionary<string, object>> sent)
    {
        if (s == Webrequest.RequestStatus.RequestSucceeded)
        {
            // List.Contains compares dictionaries by reference, so only the exact objects from the
            // snapshot are removed; on failure the whole queue stays for a later send.
            messagestosend.RemoveAll(sent.Contains);
        }
    }

    /// <summary>
    /// Keys build up until DeletePendingMessages sends them.
    /// </summary>
    public void AddMessageToDelete(object msgkey)
    {
        messagestodelete.Add(msgkey);
    }
    public void DeletePendingMessages()
    {
        if (messagestodelete.Count > 0)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            d["values"] = messagestodelete;
            // The check value is built from the first queued key only; the Count test above
            // ensures there is one.
            d.Add("h", Webrequest.md5(messagestodelete[0] + "_ERASE_SALT_PLACEHOLDER").ToLower());
            List<object> sent = new List<object>(messagestodelete);
            
            Main.Instance.SendJsonRequest("erasemessages", d.toJson(), delegate(Webrequest.RequestStatus s, string response, object dico) { DeleteMessageResponse(s, response, dico, sent); });
        }
    }
    protected void DeleteMessageResponse(Webrequest.RequestStatus s, string response, object jsonobject, List<object> sent)
    {
        if (s == Webrequest.RequestStatus.RequestSucceeded)
        {
            messagestodelete.RemoveAll(sent.Contains);
        }
    }
    #endregion
    
    /// <summary>
    /// Resolves a display name clamped to 20 characters with "...". Facebook ids are looked up in
    /// FbFriends and Game Center ids go to the player alias; anything not yet resolved is looked up
    /// in Friends, and failing that the id itself is returned. The fbid output is the id for
    /// Facebook ids, the stored fbid on a Friends match, and empty otherwise.
    /// </summary>
    public string GetFriendNameFromId(string pid, out string fbid)
    {
        fbid = string.Empty;
        if (pid.IsFbId())
        {
            fbid = pid;
            foreach (object data in Main.Instance.Profile.FbFriends)
            {
                Dictionary<string, object> fbfriend = data as Dictionary<string, object>;
                string id = fbfriend["id"].ToString();

                if (id == pid)
                {
                    return fbfriend["name"].ToString().Clamp(20, "...");
                }
            }
        }
        //GC Friend
        else if (pid.IsGCId())
        {
            return GameCenterManager.Instance.GetPlayerAlias(pid).Clamp(20, "...");
        }

        // A Facebook id missing from FbFriends also reaches this lookup, where a match replaces
        // the fbid set above.
        if (Main.Instance.Profile.Friends.ContainsKey(pid))
        {
            Dictionary<string, object> friend = Main.Instance.Profile.Friends[pid] as Dictionary<string, object>;
            fbid = friend.GetFieldValue<string>("fbid", string.Empty);

            return friend["name"].ToString().Clamp(20, "...");
        }

        return pid;
    }

    /// <summary>
    /// Queued ids are sent by SendGameToDelete, which SendMessages also calls.
    /// </summary>
    public void AddGameToDelete(string gameid)
    {
        gametodelete.Add(gameid);
    }

    /// <summary>
    /// With an empty queue no request is made and the callback is not run; otherwise the callback
    /// runs only after a successful reply.
    /// </summary>
    public void SendGameToDelete(System.Action a = null)
    {
        if (gametodelete.Count == 0)
        {
            return;
        }

        Dictionary<string, object> d = new Dictionary<string, object>();
        d["keys"] = gametodelete;
        // As with message erasure, only the first queued id goes into the check value.
        d.Add("h", Webrequest.md5(gametodelete[0] + "_DELETEGAME_SALT_PLACEHOLDER").ToLower());
        List<string> sent = new List<string>(gametodelete);

        Main.Instance.SendJsonRequest("deletegame", d.toJson(),
                                       delegate(Webrequest.RequestStatus s, string response, object dico)
                                       {
                                           if (s == Webrequest.RequestStatus.RequestSucceeded)
                                           {
                                               // Removes only the ids sent, so ids queued during
                                               // the request wait for the next call.
                                               gametodelete.RemoveAll(sent.Contains);

                                               if (a != null)
                                               {
                                                   a();
                                               }
                                           }
                                       }
                                       );
    }

    protected Dictionary<string, object> friends = new Dictionary<string, object>();
    /// <summary>
    /// Outgoing queue; items leave it only through a successful sendmessage reply.
    /// </summary>
    protected List<Dictionary<string, object>> messagestosend = new List<Dictionary<string, object>>();
    protected List<Dictionary<string, object>> messagesreceived = new List<Dictionary<string, object>>();
    protected List<object> messagestodelete = new List<object>();
    protected List<object> fbfriends = new List<object>();
    /// <summary>
    /// Stopped and started again by Send.
    /// </summary>
    protected TimeTrigger sendprofiletrigger = new TimeTrigger();
    /// <summary>
    /// Game ids awaiting a successful deletegame reply.
    /// </summary>
    protected List<string> gametodelete = new List<string>();

}
