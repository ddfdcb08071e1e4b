using System.Collections.Generic;
using Xunit;

// PELTARO.Helper: the enum parsing and list comparison that AnalyticsManager's config rests on.
public class HelperTests
{
	[Fact]
	public void ParseEnumIgnoresCase()
	{
		Assert.Equal(WeaponType.MachineGun, PELTARO.Helper.ParseEnum<WeaponType>("machinegun"));
		Assert.Throws<System.ArgumentException>(() => PELTARO.Helper.ParseEnum<WeaponType>("NoSuchCat"));
	}

	[Fact]
	public void ScrambledEqualsCountsEachItem()
	{
		Assert.True(PELTARO.Helper.ScrambledEquals(new[] { 1, 2, 2 }, new List<int> { 2, 1, 2 }));
		Assert.False(PELTARO.Helper.ScrambledEquals(new[] { 1, 2, 2 }, new[] { 1, 1, 2 }));
		Assert.False(PELTARO.Helper.ScrambledEquals(new[] { 1, 2 }, new[] { 1, 2, 3 }));
	}

	[Fact]
	public void CallableActionRunsItsAction()
	{
		int calls = 0;
		Boo.Lang.ICallable callable = new CallableAction(() => calls++);
		Assert.Null(callable.Call(new object[0]));
		Assert.Equal(1, calls);
	}
}
