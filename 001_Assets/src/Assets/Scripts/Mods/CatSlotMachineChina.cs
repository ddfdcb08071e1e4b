using System;

/// <summary>
/// The slot machine shown for Chinese; it slots as CatSlotMachine does, with its own art in the scene.
/// </summary>
[Serializable]
public class CatSlotMachineChina : CatSlotMachine
{
}
