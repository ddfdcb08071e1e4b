/*
 * Lets the player type a redeem code on the touch keyboard, sends it with the device id to a cloud
 * function, and applies the rewards that come back. Each frame, Update copies the keyboard text
 * into redeemCode, caps its length and blinks a cursor on the shown text. The redeem button starts
 * the Redeem coroutine, which polls the request until it is done. On success it adds coins, fish
 * and stamina, can also reset level, mission and tutorials, saves, and calls a second cloud
 * function. On failure it maps the error string to a message.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class RedeemPanel : BasePanel {
    public string redeemCode;
    public TouchScreenKeyboard keyboard;
    public CustomButton redeemBtn;
    public exSpriteFont tRedeemCode;
    /// <summary>
    /// Update trims redeemCode to this many characters, so a 20-character entry keeps only its
    /// first 16.
    /// </summary>
    public int maxCharacter = 16;
    public CustomButton tapArea;
    public exViewportPosition viewPos;
    /// <summary>
    /// Flips every endItnerval seconds, timed by the accumulator endToggole, to blink the cursor
    /// after the code.
    /// </summary>
    public bool endPointer;
    public float endToggole;
    public float endItnerval = 0.5f;
    /// <summary>
    /// Stays false until the first Update, which clears the displayed text instead of drawing it.
    /// </summary>
    public bool keyboardInit = false;

    public override void Start () {
        base.Start();

        redeemBtn.releaseFunc = RedeemAction;
        tapArea.releaseFunc = ShowKeyboard;
    }
    
    public virtual void ShowKeyboard() {
        Debug.Log("Show keyboard");
        keyboard = TouchScreenKeyboard.Open(redeemCode, TouchScreenKeyboardType.ASCIICapable, false);
    }

    public virtual void RedeemAction() {
        StartCoroutine(Redeem());
        // The coroutine runs up to its first yield before this line, so the request is built from
        // the current redeemCode before the keyboard closes.
        if (keyboard!=null) keyboard.active = false;
    }

    public virtual IEnumerator Redeem() {
        var ui = MenuSystem.Instance();
        // Offline, it returns before the waiting panel is shown and formats the network tip with
        // -1.
        if (Application.internetReachability==NetworkReachability.NotReachable) {
            MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
                                                 string.Format(Language.Get("NetworkErrorTip","Tip"),-1));
            yield break;
        }
        ui.waitingPanel.ShowMenu();
        Debug.Log("Redeeming");
        var deviceId = PluginManager.Instance().GetDeviceId(); 
        var parseClass = new ParseClass("/functions/CheckRedeem");
        ParseInstance pi = null;
        pi = parseClass.RunCloudCode(new Hashtable() {{"redeemCode",redeemCode},
                                                      {"deviceId", deviceId}}, null);
        // Polls once per frame until the request finishes.
        while (!pi.isDone)
            yield return null;
        
        Debug.Log(pi.error);
        if (pi.error==null) {
            // The result field holds a JSON string that is decoded into a Hashtable. Each key is
            // optional, and a missing or null key leaves its default of 0, false or null.
            var result = pi.json["result"] as string;
            Debug.Log("resulthahaha:"+result);
            if (result!=null) {
                var hash = UniParseJSON.JSONHelper.JsonDecode(result) as Hashtable;
                int fish = 0;
                int coins = 0;
                int stamina = 0;
                int level = 0;
                string msg = null;
                bool setProgress = false;
                bool redeem = false;
                int missionIndex = 0;
                if (hash.ContainsKey ("Fish")
                    && hash["Fish"] != null)
                    fish = System.Convert.ToInt32(hash["Fish"]);
                if (hash.ContainsKey ("Coins")
                    && hash["Coins"] != null)
                    coins = System.Convert.ToInt32(hash["Coins"]);
                if (hash.ContainsKey ("Stamina")
                    && hash["Stamina"] != null)
                    stamina = System.Convert.ToInt32(hash["Stamina"]);
                if (hash.ContainsKey ("Level")
                    && hash["Level"] != null)
                    level = System.Convert.ToInt32(hash["Level"]);
                if (hash.ContainsKey ("Message")
                    && hash["Message"] != null)
                    msg = (string)hash["Message"];
                if (hash.ContainsKey ("SetProgress")
                    && hash["SetProgress"] != null)
                    setProgress = System.Convert.ToBoolean(hash["SetProgress"]);
                if (hash.ContainsKey ("Redeem")
                    && hash["Redeem"] != null)
                    redeem = System.Convert.ToBoolean(hash["Redeem"]);
                if (hash.ContainsKey ("MissionIndex")
                    && hash["MissionIndex"] != null)
                    missionIndex = System.Convert.ToInt32(hash["MissionIndex"]);
                Debug.Log("fish "+fish+
                          ", coins "+coins+
                          ", stamina "+stamina+
                          ", level "+level+
                          ", setProgress "+setProgress+
                          ", redeem "+redeem+
                          ", missionIndex "+missionIndex);
                Debug.Log(msg);
                string redeemMsg = null;
                // A null or empty server message falls back to the localized success tip.
                if (msg == string.Empty || msg == null)
                    redeemMsg = Language.Get("RedeemSucessfulTip","Tip");
                else
                    redeemMsg = msg;
                ui.waitingPanel.HideMenu();
                MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),redeemMsg);
                Database.Instance().AddCoins(coins);
                Database.Instance().AddFish(fish);
                Database.Instance().AddStamina(stamina);
                // Only when SetProgress is true are the level and mission overwritten and every
                // tutorial entry set to 0. If Level or MissionIndex is absent, each becomes 0.
                if (setProgress) {
                    Database.Instance().SetPlayerLevel(level);
                    MissionManager.Instance().curMissionIndex = missionIndex;
                    for (int i=0;i<Database.Instance().tutorials.Length;i++)
                        Database.Instance().tutorials[i] = 0;
                }
                var am = AudioManager.Instance();
                am.PlaySound(am.upgradeClip);
                // Saves after all the changes, so rewards and progress are stored before the
                // success call is sent.
                Database.Instance().Save();

                // This second request is sent without waiting, and the coroutine ends right after
                // it.
                var redeemSuccessParseClass = new ParseClass("/functions/RedeemSuccess");
                ParseInstance redeemSuccessPi = null;
                redeemSuccessPi = redeemSuccessParseClass.RunCloudCode(new Hashtable() {{"redeemCode",redeemCode},
                    {"deviceId",deviceId}}, null);
            }
        } else {
            Debug.Log("pi.error: "+pi.error);
            // Compares the exact error strings. Any other error is shown through the network error
            // tip with the error text.
            switch(pi.error) {
                case "Could not find RedeemCode":
                    ui.waitingPanel.HideMenu();
                    MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
                                                         Language.Get("RedeemNotInvalidTip","Tip"));
                    Debug.Log("no records");
                break;

                case "This DeviceID has already redeemed another code":
                    ui.waitingPanel.HideMenu();
                    MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
                                                         "同一个用户不能兑换多个兑换码。");
                    break;
                

                case "This code has already been redeemded":
                    ui.waitingPanel.HideMenu();
                    MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
                                                         Language.Get("RedeemAlreadyTip","Tip"));
                    break;

                default:
                    ui.waitingPanel.HideMenu();
                    MessageManager.Instance().AddMessage(Language.Get("Message","Menu"),
                                                         string.Format(Language.Get("NetworkErrorTip","Tip"), pi.error));
                    break;
            }
        }
        
    }

    public override void ShowMenu() {
        base.ShowMenu();
        // Opens the keyboard with its input field hidden. It then clears redeemCode and the
        // keyboard text so an earlier code does not carry over.
        keyboard = TouchScreenKeyboard.Open(redeemCode, TouchScreenKeyboardType.ASCIICapable,false, false, false,false,"");
        TouchScreenKeyboard.hideInput = true;

        viewPos.y = 0.8f;
        redeemCode = "";
        if (keyboard!=null) keyboard.text = "";
    }
    
    public override void HideMenu() {
        base.HideMenu();
        if (keyboard!=null) keyboard.active = false;
    }
    

    public override void Update() {
        // In the macOS editor the keyboard text is not copied, so redeemCode keeps whatever value
        // it already has.
        if (Application.platform!=RuntimePlatform.OSXEditor)
            if (keyboard!=null)
                redeemCode = keyboard.text;

        // Raises the text to 0.8 of the viewport while the keyboard is active, and uses 0.6
        // otherwise.
        if (keyboard!=null && keyboard.active)
            viewPos.y = 0.8f;
        else
            viewPos.y = 0.6f;

        if (redeemCode.Length>maxCharacter)
            redeemCode = redeemCode.Substring(0, maxCharacter);

        endToggole += TimerController.deltaTime;
        if (endToggole >= endItnerval) {
            // Subtracting the interval instead of resetting keeps the blink period steady. With an
            // interval of 0.5, an accumulated 0.52 leaves 0.02 for the next cycle.
            endToggole -= endItnerval;
            endPointer = !endPointer;
        }

        if (keyboardInit) {
            // The cursor character is appended only during every other interval, which produces
            // the blink.
            if (endPointer) tRedeemCode.text = redeemCode+"|";
            else tRedeemCode.text = redeemCode;
        }

        if (!keyboardInit) {
            keyboardInit = true;
            tRedeemCode.text = "";
        }
    }    
}
