/*
 * Wires debug-only buttons that unlock story missions, grant resources and set the level of every
 * weapon and ship. Each button's releaseFunc is assigned in Start. The whole object and the
 * tutorial skip button are active only when DebugMgr.IsOn.
 */
using UnityEngine;

public class TestManager : MonoBehaviour {
	public CustomButton cheatBtn;
    public CustomButton[] cheatBtns;
	public CustomButton clearLevel;
	public CustomButton addLevel;
	public CustomButton tutorialSkip;

    public void Start()
    {
        // cheatBtns needs at least three entries. Loop bounds are exclusive, so this clears the
        // first mission of story levels 0 to 8 and zeroes every tutorial flag; the next two
        // buttons clear levels 10 to 18 and 20 to 28.
        cheatBtns[0].releaseFunc = delegate() {
            for (var i = 0; i < 9; i++)
            {
                EnemyManager.Instance().GetStoryLevel(i).missionList[0].SetClear(true);
            }
            for (var s = 0; s < Database.Instance().tutorials.Length; s++)
            {
                Database.Instance().tutorials[s] = 0;
            }
        };

        cheatBtns[1].releaseFunc = delegate()
        {
            for (var j = 10; j < 19; j++)
            {
                EnemyManager.Instance().GetStoryLevel(j).missionList[0].SetClear(true);
            }
        };

        cheatBtns[2].releaseFunc = delegate()
        {
            for (var k = 20; k < 29; k++)
            {
                EnemyManager.Instance().GetStoryLevel(k).missionList[0].SetClear(true);
            }
        };
        
        cheatBtn.releaseFunc = Cheat;
		clearLevel.releaseFunc = ClearLevel;
		addLevel.releaseFunc = AddLevel;

        tutorialSkip.gameObject.SetActive(DebugMgr.IsOn);
        gameObject.SetActive(DebugMgr.IsOn);
    }
	
	public void Update () {
	}
	
	public void Cheat()
	{
		AudioManager aManager = AudioManager.Instance();
		Database database = Database.Instance();
		
		aManager.PlaySound(aManager.upgradeClip);
		database.AddFish(1000);
		database.AddLevelExp(10000);
		
		database.AddStamina(100);
		
		MissionManager MM = MissionManager.Instance();
		
		// Saves after the grants, then zeroes the video play counts so each capped free video can
		// be watched again.
		database.Save();
		
		WatchVideoManager.Instance().ResetLimit();
	}

	public void ClearLevel(){
		int i;
		WeaponManager WM = WeaponManager.Instance();
		// Marks every weapon, then every ship, as bought and sets each to level 0.
		for (i = 0; i < WM.weapons.Length; i++) {
			WM.weapons[i].itemState = ItemState.Bought;
			WM.weapons[i].SetLevel(0);
		}
		
		Database dataB = Database.Instance();

		for (i = 0; i < dataB.ships.Length; i++) {
			dataB.ships[i].itemState = ItemState.Bought;
			dataB.ships[i].SetLevel(0);
		}
		
	}
	public void AddLevel(){
		int i;
		WeaponManager WM = WeaponManager.Instance();
		// Marks every weapon and ship as bought and raises each by one Levelup call.
		for (i = 0; i < WM.weapons.Length; i++) {
			WM.weapons[i].itemState = ItemState.Bought;
			WM.weapons[i].Levelup();
		}
		
		Database dataB = Database.Instance();

		for (i = 0; i < dataB.ships.Length; i++) {
			dataB.ships[i].itemState = ItemState.Bought;
			dataB.ships[i].Levelup();
		}
	}
}
