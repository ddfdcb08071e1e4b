/// <summary>
/// Tracks a ship's armor as current and maximum amounts; current starts at zero, so isOn stays
/// false until Set gives a positive value.
/// </summary>
[System.Serializable]
public class Armor
{
	private float max;
	private float value;
	public Armor ()
	{
		max = 1;
	}

	public virtual bool isOn ()
	{
		return this.value > 0;
	}

	public virtual void SetMax (float _value)
	{
		this.max = _value;
	}

	public virtual void Set (float _value)
	{
		this.value = _value;
	}

	public virtual float GetMax ()
	{
		return max;
	}

	public virtual float Get ()
	{
		return value;
	}

	public virtual void Hurt (float _value)
	{
		// Nothing clamps here: 5 minus 8 leaves -3, which isOn treats as off.
		this.value -= _value;
	}
}
