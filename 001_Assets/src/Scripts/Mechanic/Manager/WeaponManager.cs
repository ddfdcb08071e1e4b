using UnityEngine;
using System;
using System.Collections.Generic;

// The player's cats (one Weapon per WeaponType, RichCat the last) and, in a game, the team's cats aboard:
// GameStart puts the equipped cats into the ship's equip slots, RefreshSlots deals them again (reborn, Slot item).
[Serializable]
public class WeaponManager : MonoBehaviour
{
	[NonSerialized]
	private static WeaponManager instance = null;

	public Weapon[] weapons;
	public List<WeaponType> equipedWeapons = new List<WeaponType>();
	public int catMaxLevel = 10;
	public int maxMoodPoint = 100;
	// a game was played since the cats' mood was last updated (Database.UpdateCatsMood)
	public bool catsMoodOn = false;
	// the cats a new player has (the cat slot's tutorial then gives the Gunner Cat, ITEM_303)
	public WeaponType[] startCats = new WeaponType[] { WeaponType.BarrageLauncher, WeaponType.RepairRobot };

	public static WeaponManager Instance()
	{
		if (instance == null)
			instance = FindObjectOfType(typeof(WeaponManager)) as WeaponManager;
		return instance;
	}

	public virtual void Awake()
	{
		// Reset runs before the avatars are made. Later Resets keep the same Weapon objects, so
		// the avatars and the loaded config stay.
		Reset();
		// each cat's face (the art that the scene held)
		for (int i = 0; i < weapons.Length; i++)
		{
			GameObject avatar = new GameObject(weapons[i].type + "_Avatar");
			avatar.transform.parent = transform;
			weapons[i].avatar = avatar.AddComponent(typeof(exSprite)) as exSprite;
		}
	}

	// every cat back to a new player's state
	public virtual void Reset()
	{
		// RichCat must be the last WeaponType and the types must run from 0 without gaps. The
		// array is indexed by (int)type.
		int count = (int)WeaponType.RichCat + 1;
		// The array is only rebuilt when it is missing or the wrong size.
		if (weapons == null || weapons.Length != count)
		{
			weapons = new Weapon[count];
			for (int i = 0; i < count; i++)
				weapons[i] = new Weapon((WeaponType)i);
		}
		for (int i = 0; i < count; i++)
		{
			Weapon w = weapons[i];
			// The start cats are owned; every other cat is back on sale.
			w.itemState = Array.IndexOf(startCats, w.type) >= 0 ? ItemState.Bought : ItemState.OnSale;
			w.SetLevel(0);
			w.newGet = 0;
			// Every cat starts with full mood points.
			w.moodPoint = maxMoodPoint;
			w.mood = 0;
			w.useTimes = 0;
		}
		equipedWeapons.Clear();
		catsMoodOn = false;
	}

	public virtual int GetCatCount()
	{
		int count = 0;
		for (int i = 0; i < weapons.Length; i++)
			if (weapons[i].itemState == ItemState.Bought)
				count++;
		return count;
	}

	public virtual ItemState GetState(WeaponType _type)
	{
		return weapons[(int)_type].itemState;
	}

	// a cat got (slot, present) and not yet taken into a game
	public virtual bool CheckNew()
	{
		for (int i = 0; i < weapons.Length; i++)
			if (weapons[i].newGet == 1)
				return true;
		return false;
	}

	public virtual float GetCatDps(WeaponType _type)
	{
		return GetCatDps(_type, weapons[(int)_type].GetLevel());
	}

	public virtual float GetCatDps(WeaponType _type, int _level)
	{
		return weapons[(int)_type].GetDps(_level);
	}

	public virtual GameObject CreateWeaponPreview(WeaponType _type, int _level)
	{
		GameObject prefab = weapons[(int)_type].GetPreview();
		// Without a prefab, an empty named object comes back, so callers always get an object.
		if (prefab == null)
			return new GameObject(_type + "_Preview");
		GameObject preview = (GameObject)Instantiate(prefab);
		// Parts of the preview without a SetLevel method are skipped, not an error.
		preview.BroadcastMessage("SetLevel", _level, SendMessageOptions.DontRequireReceiver);
		return preview;
	}

	public virtual void GameStart()
	{
		catsMoodOn = false;
		Deal(false);
	}

	// a reborn and the Slot item spin the slots: each takes a cat of the team at random, so three of a kind can come up
	public virtual void RefreshSlots()
	{
		Deal(true);
	}

	// the team's cats into the ship's equip slots, each slot a fresh cat; the in-game panel shows who is aboard
	void Deal(bool _spin)
	{
		EquipSlot[] slots = (EquipSlot[])FindObjectsOfType(typeof(EquipSlot));
		List<WeaponType> dealt = new List<WeaponType>();
		for (int i = 0; i < slots.Length; i++)
		{
			// Only a slot whose own team entry is set gets a cat. Spinning then picks from the
			// whole team, so one cat can fill several slots.
			if (i < equipedWeapons.Count && equipedWeapons[i] != WeaponType.None)
			{
				dealt.Add(equipedWeapons[_spin ? UnityEngine.Random.Range(0, equipedWeapons.Count) : i]);
				// dealt gets exactly one entry per slot, in order, so dealt[i] is this slot's cat.
				slots[i].SetWeapon(weapons[(int)dealt[i]]);
			}
			else
			{
				dealt.Add(WeaponType.None);	// one entry a slot: the panel's place i is slot i
				slots[i].Clear();
			}
		}
		WeaponSlot[] panel = MenuSystem.Instance().inGameUI.weaponSlots;
		for (int i = 0; panel != null && i < panel.Length; i++)
			panel[i].SetWeapon(i < dealt.Count ? dealt[i] : WeaponType.None);
	}

	public virtual void GameOver()
	{
		// Every slot and panel place is emptied, whatever was dealt.
		EquipSlot[] slots = (EquipSlot[])FindObjectsOfType(typeof(EquipSlot));
		for (int i = 0; i < slots.Length; i++)
			slots[i].Clear();
		WeaponSlot[] panel = MenuSystem.Instance().inGameUI.weaponSlots;
		for (int i = 0; panel != null && i < panel.Length; i++)
			panel[i].SetWeapon(WeaponType.None);
	}
}
