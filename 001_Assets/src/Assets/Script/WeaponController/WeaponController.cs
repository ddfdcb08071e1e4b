using UnityEngine;

[System.Serializable]
public class WeaponController : MonoBehaviour {

}
