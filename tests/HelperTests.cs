using System.Collections.Generic;
using Xunit;

// PELTARO.Helper: the enum parsing and list comparison that AnalyticsManager's config rests on.
public class HelperTests
{
	[Fact]
	public void ParseEnumIgnoresCase()
	{
		Assert.Equal(WeaponType.MachineGun, PELTARO.Helper.ParseEnum<WeaponType>("machinegun"));
		// An unknown name throws; no default value is returned.
		Assert.Throws<System.ArgumentException>(() => PELTARO.Helper.ParseEnum<WeaponType>("NoSuchCat"));
	}

	[Fact]
	public void ScrambledEqualsCountsEachItem()
	{
		// An array matches a list, in any order.
		Assert.True(PELTARO.Helper.ScrambledEquals(new[] { 1, 2, 2 }, new List<int> { 2, 1, 2 }));
		// Same length, but the counts differ, so the result is false.
		Assert.False(PELTARO.Helper.ScrambledEquals(new[] { 1, 2, 2 }, new[] { 1, 1, 2 }));
		// Lengths differ.
		Assert.False(PELTARO.Helper.ScrambledEquals(new[] { 1, 2 }, new[] { 1, 2, 3 }));
	}
}

// The configs that the boot scene loads, looked up the way the menus look them up.
[Xunit.Collection("start")]
public class ConfigTests
{
	[Fact]
	public void ConfigLookupsFindByIdAndType()
	{
		using var game = new Session();
		var configs = ConfigHelper.Instance();
		Assert.Equal("Tube", configs.shipConfig.GetShipConfigData(100001).name);
		// An unknown ID gives null.
		Assert.Null(configs.shipConfig.GetShipConfigData(99));
		Assert.Equal(WeaponType.BeamGun, configs.itemConfig.GetItemData("ITEM_301").catType);
		Assert.Equal("ITEM_300", configs.itemConfig.GetItemData(ItemType.Fossil, WeaponType.BarrageLauncher).itemID);
	}
}
