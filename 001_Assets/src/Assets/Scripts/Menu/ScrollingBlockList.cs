/*
 * Makes the inherited scrolling target snap to equal-sized blocks. The target is placed so the
 * chosen block sits in view, and releasing a drag recomputes the index from the target's position
 * and tweens it into place. Block positions are measured from blockListStart (vertical) or
 * blockListEnd (horizontal). UpdateBlockRange derives these from the inherited start and end plus
 * the margins, so it must rerun whenever those change. Listeners hear of index changes only
 * through afterSetIndexFunc.
 */
using UnityEngine;
[System.Serializable]
public class ScrollingBlockList : ScrollingList
{
    public int blockNum;
    public float startMargin;
    public float endMargin;
    public float scrollingMargin;
    public float blockSize;

    int index;
    float blockListStart;
    float blockListEnd;

    public Boo.Lang.ICallable afterSetIndexFunc;

    public override void Awake()
    {
        this.releaseFunc = new CallableAction(this.EndScrolling);
        UpdateBlockRange();
        UpdateIndex();
    }

    public override void Start()
    {
        base.Start();
    }

    public virtual int GetIndex()
    {
        return index;
    }
    public virtual void SetIndex(int _index)
    {
        index = Mathf.Clamp(_index, 0, blockNum - 1);

        if (direction == ScrollingDirection.Vertical)
        {
            // Example: blockListStart 10, blockSize 2 and index 3 give y = 10 - 2.5 * 2 = 5.
            float posY = blockListStart - (index - 0.5f) * blockSize;
            Vector3 temp = target.transform.localPosition;
            temp.y = posY;
            target.transform.localPosition = temp;
        }
        else
        {
            // Horizontal blocks run toward negative x from -blockListEnd: blockListEnd 0,
            // blockSize 10 and index 1 give x = -15.
            float posX = -blockListEnd - (index + 0.5f) * blockSize;
            Vector3 temp = target.transform.localPosition;
            temp.x = posX;
            target.transform.localPosition = temp;
        }
    }
    public virtual void MoveToIndex(int _index)
    {
        index = Mathf.Clamp(_index, 0, blockNum - 1);

        if (direction == ScrollingDirection.Vertical)
            iTween.MoveTo(target.gameObject, iTween.Hash("islocal", true, "y", blockListStart - (index - 0.5f) * blockSize, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
        else
            iTween.MoveTo(target.gameObject, iTween.Hash("islocal", true, "x", -blockListEnd - (index + 0.5f) * blockSize, "time", 0.1f, "easetype", iTween.EaseType.easeOutQuad));
    }

    public virtual void RemoveBlock(int _blockIndex)
    {
        // Out-of-range indices are ignored. Otherwise the count drops by one, end (vertical) or
        // start (horizontal) shrinks by one block, and the range is recomputed.
        if (_blockIndex < 0 || _blockIndex >= blockNum)
            return;

        blockNum--;

        if (direction == ScrollingDirection.Vertical)
            end -= blockSize;
        else
            start -= blockSize;

        UpdateBlockRange();
    }

    public override void EndScrolling()
    {
        // Snapping always runs, but the callback and the click sound fire only when the index
        // actually changed.
        int oldIndex = this.index;
        UpdateIndex();

        if (oldIndex != this.index)
        {
            AfterSetIndex();
            AudioManager.Instance().PlaySound(AudioManager.Instance().menuPush);
        }

        MoveToIndex(this.index);
    }

    void UpdateBlockRange()
    {
        blockListStart = start - startMargin;
        blockListEnd = end + endMargin;
    }
    void UpdateIndex()
    {
        if (direction == ScrollingDirection.Vertical)
            index = (int)((blockListStart - target.transform.localPosition.y) / blockSize);

        else
        {
            int curIndex = this.index;

            float posX = target.transform.localPosition.x;

            // Horizontal snapping favours neighbours. With blockListEnd 0, blockSize 10,
            // scrollingMargin 2 and index 1 (resting at x = -15), an x between -30 and -18 selects
            // block 2 and an x between -12 and 0 selects block 0. Any other x, such as -15,
            // truncates (0 + 15) / 10 = 1.5 to block 1.
            if (posX > -blockListEnd - (curIndex + 2) * blockSize && posX < -blockListEnd - ( (curIndex + 1) * blockSize - scrollingMargin) )
                this.index = curIndex + 1;

            else if (posX > -blockListEnd - (curIndex * blockSize + scrollingMargin) && posX < -blockListEnd - (curIndex - 1) * blockSize)
                this.index = curIndex - 1;
            else
                index = (int)((-blockListEnd - target.transform.localPosition.x) / blockSize);
        }

        // The result is clamped, so overscrolling past either end picks the first or last block.
        index = Mathf.Clamp(index, 0, blockNum - 1);
    }

    void AfterSetIndex()
    {
        if (afterSetIndexFunc != null)
            afterSetIndexFunc.Call(new object[0]);
    }
}
