// A sub ship place of a ship: which kind of sub ship flies there, and where.
[System.Serializable]
public class SubshipInfo
{
	public SubshipType type = SubshipType.None;
	public SecondaryShipPos posInfo;
}
