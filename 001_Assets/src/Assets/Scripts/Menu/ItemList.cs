/*
 * Builds one list entry per ship skill in the database, stacks the entries vertically and tracks
 * which one is expanded. Awake creates the entries under target. ShowList resets the entries,
 * shrinks them all, places them at once and selects the first. Select shrinks the previously
 * chosen entry and records the new one's index. UpdateLayout positions every entry and resizes the
 * scroll area.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ItemList : ScrollingList {
    public List<ListItem> items;
    public int curIndex = -1;

    public GameObject itemObject;

    public override void Awake() {
        // Clears any entries set in the inspector, so the list holds exactly one entry per ship
        // skill.
        items.Clear();

        Database database = Database.Instance();
        for (int i=0;i<database.shipSkills.Length;i++) {
            ListItem item = (GameObject.Instantiate(itemObject,
                                                    target.position,
                                                    Quaternion.identity) as GameObject).
                                              GetComponent(typeof(ListItem)) as ListItem;

            item.transform.parent = target;
            item.skill = database.shipSkills[i].type;
            item.list = this;
            items.Add(item);
        }
    }
    
    public override void Start () {
        base.Start();
    }
    
    public virtual void ShowList() {
        curIndex = -1;
        for (int i=0;i<items.Count;i++) {
            items[i].UpdateState();
            items[i].Shrink(true);
        }

        UpdateLayout(true);
        SetOriginPos();

        if (items.Count > 0)
            items[0].Select();
    }

    public virtual void Select(ListItem _item) {
        if (curIndex != -1)
            items[curIndex].Shrink(false);

        for (int i=0;i<items.Count;i++)
            if (items[i] == _item)
                curIndex = i;
    }

    public virtual void UpdateLayout(bool _immediate) {
        float sum = 0;
        for (int i=0;i<items.Count;i++) {
            if (_immediate) {
                Vector3 pos = items[i].transform.localPosition;
                pos.y = sum;
                items[i].transform.localPosition = pos;
            } else {
                iTween.MoveTo(items[i].gameObject,iTween.Hash("islocal",true,"time",0.1f,
                                                              "y",sum,"EaseType",iTween.EaseType.linear));
            }

            // The selected entry takes 280 units and every other entry takes 160. For three
            // entries with curIndex 1, the y positions are 0, -160 and -440, the sum ends at -600,
            // and UpdateSize gets 55.
            if (i == curIndex) sum-= 280;
            else sum-= 160;
        }

        UpdateSize(-sum-545);
    }
}
