using System;
using UnityEngine;

// An on/off button (OptionPanel's sound, music and tutorial boxes): a tap switches it and runs onFunc or offFunc;
// SetOn only shows a state. The check mark (onObj) or the empty box (offObj) is shown.
[Serializable]
public class CheckBox : CustomButton
{
	public Action onFunc;
	public Action offFunc;
	public bool isOn;
	public GameObject onObj;
	public GameObject offObj;

	public override void Awake()
	{
		base.Awake();
		releaseFunc = (Action)Switch;
	}

	public virtual void Switch()
	{
		SetOn(!isOn);
		Action func = isOn ? onFunc : offFunc;
		if (func != null)
			func();
		AudioManager am = AudioManager.Instance();
		am.PlaySound(am.menuPush);
	}

	public virtual void SetOn(bool _on)
	{
		isOn = _on;
		if (onObj != null)
			onObj.SetActive(_on);
		if (offObj != null)
			offObj.SetActive(!_on);
	}
}
