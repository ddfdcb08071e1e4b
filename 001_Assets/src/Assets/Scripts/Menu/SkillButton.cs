/*
 * An in-game skill button that shows the skill icon, a remaining count and a cooldown ring. When
 * the count reaches zero it shows a resupply label instead of the number. Awake routes the base
 * class's enable and disable callbacks to the door animation, ready particles and icon tint, and
 * OnEnable reapplies whichever state alive currently holds.
 */
using UnityEngine;

[System.Serializable]
public class SkillButton : CustomButton {
    public exSprite icon;
    public exSprite HPCircle;
    public exSpriteFont tCount;
    public exSpriteFont textResupply;
    public exSpriteAnimation door;
    public FlashBar flashing;
    public GameObject readyPtc;

    public override void Awake() {
        base.Awake();
        disableFunc = this.DisableButton;
        enableFunc = this.EnableButton;
    }

    public override void OnEnable() {
        if (alive) {
            EnableButton();
        } else {
            DisableButton();
        }
    }

    public virtual void SetIcon(exSprite _icon) {
        icon.SetSprite(_icon.atlas,_icon.index,true);
    }

    public virtual void SetCount(bool _show, int _count) {
        if (_show) {
            tCount.gameObject.SetActive(true);
            textResupply.gameObject.SetActive(false);
            tCount.text = string.Format("x{0}",_count);
            // Zero hides the number and shows the resupply label: a count of 3 reads "x3", while 0
            // shows only the label.
            if (_count == 0) {
                textResupply.gameObject.SetActive(true);
                tCount.text = string.Format("");
            }
        } else {
            textResupply.gameObject.SetActive(false);
            tCount.gameObject.SetActive(false);
        }
    }

    public virtual void SetCoolDown(bool _show, float _rate) {
        // The rate is clamped to 0.01–0.99 before it becomes the shader's _Cutoff, so 1.5 becomes
        // 0.99; hiding the ring writes a near-zero cutoff.
        float rate = Mathf.Clamp(_rate,0.01f,0.99f);
        if (_show) {
            HPCircle.gameObject.SetActive(true);
            HPCircle.renderer.material.SetFloat("_Cutoff",rate);
        } else {
            HPCircle.gameObject.SetActive(false);
            HPCircle.renderer.material.SetFloat("_Cutoff",0.0001f);
        }
    }

    public virtual void EnableButton() {
        flashing.Flash();
        door.Play("SkillButtonOpen");
        readyPtc.SetActive(true);
        icon.color = Color.white;
    }

    public virtual void DisableButton() {
        door.Play("SkillButtonClose");
        readyPtc.SetActive(false);
        icon.color = Color.gray;
    }
}
