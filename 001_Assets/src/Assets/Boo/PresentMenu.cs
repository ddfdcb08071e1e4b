/*
 * Shows a fixed set of present blocks in a scrolling list with a page indicator. Each block has a
 * claim button that asks PresentManager for the matching PresentType. Awake sets the block count
 * and wires the buttons and the scroll callback, and Start binds the arrow buttons. Every Show
 * variant reloads present info through Init before choosing a block. The chosen block is pushed to
 * both uiPage and scrollingList, and a finished drag reports back through AfterScrolling so all
 * three stay in step.
 */
using UnityEngine;

[System.Serializable]
public class PresentMenu : BasePanel
{
    public ScrollingBlockList scrollingList;
    public UIPage uiPage;

    public GameObject[] presentBlocks;
    public CustomButton[] presentButtons;
    public GameObject[] presentGotButtons;
    public exSpriteFont[] presentText;
    public exSpriteFont[] pricesText;

    public CustomButton leftButton;
    public CustomButton rightButton;

    /// <summary>
    /// Block count used by every loop and clamp here. It is zero until InitPresentNum sets it from
    /// Awake, and presentButtons and presentGotButtons are indexed up to it, so they need at least
    /// that many entries.
    /// </summary>
    int PRESENT_SHOW_NUM;

    /// <summary>
    /// Block now shown. ShowMenu and ShowMenuWithRandom declare a local of the same name, so this
    /// field changes only through SetIndex, MoveToIndex and AfterScrolling.
    /// </summary>
    int index;

    public override void Awake()
    {
        index = 0;
        // Hooks AfterScrolling into the list so that a finished drag updates the page indicator.
        // InitPresentNum runs here so the count and button actions exist before Start or any Show
        // call uses them.
        scrollingList.afterSetIndexFunc = new CallableAction(AfterScrolling); InitPresentNum();
    }
    public override void Start()
    {
        base.Start();
        int i;

        PresentManager presentManager = PresentManager.Instance();

        Init();

        leftButton.releaseFunc = new CallableAction(Left);
        rightButton.releaseFunc = new CallableAction(Right);

        string[] presentStr = new string[] {	"PresentNewbie", 
                                                "PresentCat", 
                                                "PresentLuxury", 
                                                "PresentShip",
                                                "PresentFish",
                                                "PresentSmallFish"	};

        for (i = 0; i < pricesText.Length; i++)
            pricesText[i].gameObject.SetActive(false);
    }

    /// <summary>
    /// Builds one action per button. Because btnIndex is a parameter of this call, each closure
    /// keeps its own value, so button 2 claims (PresentType)2.
    /// </summary>
    Boo.Lang.ICallable PresentFunction(int btnIndex)
    {
        PresentManager presentManager = PresentManager.Instance();

        return new CallableAction(() =>
        {
            presentManager.GetPresent((PresentType)btnIndex);
        });
    }

    public override void ShowMenu()
    {
        int index;

        PresentManager presentManager = PresentManager.Instance();



        base.ShowMenu();
        Init();

        // Finds the first present not yet claimed: with presents 0 and 1 claimed, the loop stops
        // at 2. If all are claimed, the loop ends at PRESENT_SHOW_NUM and the next line falls back
        // to block 0.
        for (index = 0; index < PRESENT_SHOW_NUM; ++index)
        {
            if (!presentManager.GetPresentGot((PresentType)index))
                break;
        }

        if (index == PRESENT_SHOW_NUM) index = 0;

        SetIndex(index);

        if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
        {
            Stats.Analytics.LogEvent("TapPresentButtonInTutorial");
            TutorialManager.Instance().curTutorial.ShowMenu();
        }
    }
    public virtual void ShowMenuWithIndex(int _index)
    {
        base.ShowMenu();
        PresentManager presentManager = PresentManager.Instance();

        Init();

        _index = Mathf.Clamp(_index, 0, PRESENT_SHOW_NUM - 1);

        SetIndex(_index);

        if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
            TutorialManager.Instance().curTutorial.ShowMenu();
    }
    public virtual void ShowMenuWithRandom()
    {
        base.ShowMenu();
        Init();

        int index = 0;

        PresentManager presentManager = PresentManager.Instance();

        // Starts at block 0 and, while that block is claimed, draws random blocks until an
        // unclaimed one comes up; the unclaimed count is recomputed on each pass. When every
        // present is claimed, the loop does not run and block 0 is shown.
        while (GetPresentNotGotNum() > 0 && presentManager.GetPresentGot((PresentType)index))
            index = Random.Range(0, PRESENT_SHOW_NUM);

        SetIndex(index);

        if (TutorialManager.Instance().InTutorial(TutorialStage.GetGift))
            TutorialManager.Instance().curTutorial.ShowMenu();
    }

    public override void HideMenu()
    {
        MenuSystem menuSystem = MenuSystem.Instance();

        base.HideMenu();

        // Only the first active menu in this chain is handled, so an active count-down screen
        // takes precedence over an active result screen.
        if (menuSystem.countDownMenu.gameObject.activeInHierarchy)
            PlayerController.Instance().ResumeCountDown();

        else if (menuSystem.resultMenu.gameObject.activeInHierarchy)
            menuSystem.resultMenu.UpdateLevelUpTimes();

        else if (menuSystem.storyModeResultMenu != null && menuSystem.storyModeResultMenu.gameObject.activeInHierarchy)
            menuSystem.resultMenu.UpdateLevelUpTimes();

        else if (menuSystem.inGameUI.gameObject.activeInHierarchy)
        {
            MenuSystem.Instance().storyModeResultMenu.ShowResult();
        }
        else if (menuSystem.readyMenu.gameObject.activeInHierarchy)
        {
            menuSystem.readyMenu.UpdatePresentBtn();
            menuSystem.readyMenu.shipSelectBoard.RefreshShips();
        }

        TutorialManager.Instance().CheckTutorialDeparture();
    }

    public override void RefreshMenu()
    {
        int i;

        PresentManager presentManager = PresentManager.Instance();

        // Each pair is reset to the claim button and then switched to the got marker if that
        // present is claimed, so exactly one of the two is active per block.
        for (i = PRESENT_SHOW_NUM - 1; i >= 0; --i)
        {
            presentButtons[i].gameObject.SetActive(true);
            presentGotButtons[i].gameObject.SetActive(false);

            if (presentManager.GetPresentGot((PresentType)i))
            {
                presentButtons[i].gameObject.SetActive(false);
                presentGotButtons[i].gameObject.SetActive(true);
            }
        }
    }

    public virtual void SetIndex(int _index)
    {
        PresentManager presentManager = PresentManager.Instance();

        index = Mathf.Clamp(_index, 0, PRESENT_SHOW_NUM - 1);

        uiPage.SetIndex(index);

        scrollingList.SetIndex(index);
    }
    public virtual int GetPresentNotGotNum()
    {
        PresentManager presentManager = PresentManager.Instance();

        int ret = PRESENT_SHOW_NUM;

        int i;

        for (i = 0; i < PRESENT_SHOW_NUM; ++i)
        {
            if (presentManager.GetPresentGot((PresentType)i))
                --ret;
        }

        return ret;
    }

    public virtual void InitPresentNum()
    {
        int i;
        PRESENT_SHOW_NUM = 6;

        for (i = 0; i < PRESENT_SHOW_NUM; ++i)
            presentButtons[i].releaseFunc = PresentFunction(i);
    }

    void Init()
    {
        PresentManager presentManager = PresentManager.Instance();

        presentManager.LoadPresentInfo();

        RefreshMenu();

        uiPage.Init(PRESENT_SHOW_NUM);
    }


    void MoveToIndex(int _index)
    {
        PresentManager presentManager = PresentManager.Instance();

        index = Mathf.Clamp(_index, 0, PRESENT_SHOW_NUM - 1);

        uiPage.SetIndex(index);

        scrollingList.MoveToIndex(index);
    }

    void AfterScrolling()
    {
        // Takes the index from the list, which clamps with its own blockNum, so this menu follows
        // whichever block the drag settled on.
        index = scrollingList.GetIndex();

        uiPage.SetIndex(index);
    }

    void Left()
    {
        // Arrow steps pass through the clamp in MoveToIndex. Left at block 0 and Right at the last
        // block leave the index unchanged and replay the tween to the same spot.
        MoveToIndex(index - 1);
    }

    void Right()
    {
        MoveToIndex(index + 1);
    }
}
