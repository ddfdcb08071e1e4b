/*
 * A shop row for one ship skill, opened by tapping it and used to buy more of that skill. Tapping
 * the collapsed row starts the expand animation, then tells the owning ItemList to select this row
 * and lay the list out again. The inner button buys one unit. Expand reveals the buy button and
 * the description only after the height tween, then fills the text from the database. Shrink hides
 * them again. Buy charges coins, raises the skill count, makes the skill the player's item and
 * saves.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ListItem : CustomButton {
    public ItemList list;
    public ShipSkillType skill;
    public exSpriteBorder border;
    
     public exSpriteFont tFish;
     public exSpriteFont tCoins;
     public exSpriteFont tCount;
     public exSpriteFont tName;
     public exSpriteFont tDescription;

    public CustomButton btn;

    public exSprite skillIcon;

    public override void Start () {
        releaseFunc = this.Select;
        btn.releaseFunc = this.Buy;
    }

    public virtual void Select() {
        // Expand is a coroutine, so the list selection and relayout below run before its tween
        // ends.
        StartCoroutine(Expand());

        list.Select(this);
        list.UpdateLayout(false);
    }
    
    public virtual void Shrink(bool _immediate) {
        // 150 is the collapsed height and 270 the expanded height used in Expand; an immediate
        // shrink skips the 0.1 s tween.
        if (_immediate) border.height = 150;
        else TweenHelper.BorderHeightTo(gameObject,0.1f,150,iTween.EaseType.linear);

        // The collider is on again so a tap on the collapsed row can select it; Expand turns it
        // off while the buy button is shown.
        collider.enabled = true;
        btn.gameObject.SetActive(false);
        tDescription.gameObject.SetActive(false);
    }

    public virtual IEnumerator Expand() {
        TweenHelper.BorderHeightTo(gameObject,0.1f,270,iTween.EaseType.linear);
        // This waits out the 0.1 s height tween so the button and description never show in a
        // half-grown row.
        yield return new WaitForSeconds(0.1f);
        collider.enabled = false;
        btn.gameObject.SetActive(true);
        tDescription.gameObject.SetActive(true);

        var am = AudioManager.Instance();
        am.PlaySound(am.menuPull);

        UpdateState();
    }

    public virtual void UpdateState() {
        var database = Database.Instance();
        // The enum's integer value indexes shipSkills directly, so the enum order must match that
        // array.
        var sData = database.shipSkills[(int)skill];

        tName.text = Language.Get(sData.type.ToString(),"Item");
        tDescription.text = Language.Get(sData.type.ToString()+"_Description","Item");
        ((tDescription.gameObject.GetComponent("WrapText") as WrapText)).Wrap();
        tCoins.text = sData.coins.ToString("n0");
        tCount.text = string.Format("x{0}",sData.count);
        skillIcon.SetSprite(sData.graphics.atlas,sData.graphics.index,true);
    }
    
    public virtual void Buy() {
        var player = Database.Instance().player;
        var am = AudioManager.Instance();
        var skillData = Database.Instance().shipSkills[(int)skill];
        int coins = skillData.coins;
        var mm = MessageManager.Instance();
        // Ownership is capped at 10: at a count of 10 or more a tip is shown and no coins are
        // charged.
        if (skillData.count >= 10) {
            mm.AddMessage(Language.Get("Message","Menu"),
                          Language.Get("MaximumItemTip","Tip"));
            am.PlaySound(am.errorClip);
            return;
        }
        else if (player.GetCoins() < coins) {
            am.PlaySound(am.errorClip);
            // The message's action opens the coin panel, so the player is offered a way to top up.
            MessageManager.Instance().AddMessage(
                            Language.Get("Message","Menu"),Language.Get("Insufficient coins.","Menu"),
                            MenuSystem.Instance().coinPanel.ShowMenu);
             MessageManager.Instance().SetYNDisplay(Language.Get("SHOP", "Menu"),
                                                    Language.Get("I SEE", "Menu"));
        }
        else {
            Database.Instance().AddCoins(-coins);
            skillData.count += 1;
            Stats.Analytics.LogEventCount("SpendCoins",coins,new object[]{"Item","BuyShipItems"});
            Database.Instance().player.item = skill;
            // The ready panel's slot is refreshed only while that panel is active and has a slot,
            // so it shows the new item.
            if (MenuSystem.Instance().readyPanel.gameObject.activeInHierarchy &&
                MenuSystem.Instance().readyPanel.skillSlot != null)
                MenuSystem.Instance().readyPanel.skillSlot.UpdateSlot();

            am.PlaySound(am.upgradeMaxClip);
            UpdateState();
            // Save runs last so the stored data holds the new coins, count and item together.
            Database.Instance().Save();
        }
    }
}
