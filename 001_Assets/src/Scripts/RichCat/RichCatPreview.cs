using UnityEngine;

public class RichCatPreview : MonoBehaviour {
	public exSpriteAnimation guardHead;
	
	/// <summary>
	/// Runs on every enable, so the head frame follows the current weapon level.
	/// </summary>
	public void OnEnable () {
		int lv = WeaponManager.Instance().weapons[(int)WeaponType.RichCat].GetLevel();
		// Levels up to 2 show frame 0, levels 3 to 6 frame 1, and level 7 and up frame 2.
		if (lv <= 2) {
			guardHead.SetFrame("Cat16_Guard", 0);
		}
		else if (lv < 7) {
			guardHead.SetFrame("Cat16_Guard", 1);
		}
		else {
			guardHead.SetFrame("Cat16_Guard", 2);
		}
	}
	
	public void Main () {
		
	}
}
