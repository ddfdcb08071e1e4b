using UnityEngine;

public class RichCatGuardAnimation : MonoBehaviour {
	public RichCatController cat;
	
	/// <summary>
	/// Hands the attack off to the linked cat controller's LaunchShell.
	/// </summary>
	public void Attack () {
		cat.LaunchShell();
	}
	//-----
	
	public void Main () {
		
	}
}
