/// <summary>
/// A wrong item was used on a ModularInteraction; the listener that responds sets handled.
/// </summary>
public delegate void OnWrongItemUsed(string itemName, ref bool handled);
