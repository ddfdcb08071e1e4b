/*
 * Holds one reward slot's sprite, selection frame, count label, button and flags. ShowItem toggles
 * the icon, frame and count together, and each part can also be toggled on its own.
 */
using UnityEngine;
[System.Serializable]
public class RewardItemSlot : MonoBehaviour
{
    public exSprite icon;
    public exSpriteBorder selectedFrame;
    public CustomButton btn;
    public exSpriteFont tNum;

    public Item itemInfo;

    public GameObject newFlag;
    public GameObject redeemFlag;

    public bool isSelected = false;

    public virtual void Start()
    {

    }

    public virtual void Update()
    {

    }

    public virtual void SelectItem()
    {

    }

    public virtual void ShowItem(bool show)
    {
        ShowIcon(show);
        ShowFrame(show);
        ShowNumber(show);
    }

    public virtual void ShowIcon(bool show)
    { icon.gameObject.SetActive(show); }
    public virtual void ShowFrame(bool show)
    { selectedFrame.gameObject.SetActive(show); }
    public virtual void ShowNumber(bool show)
    { tNum.gameObject.SetActive(show); }
}
