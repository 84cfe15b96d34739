/// <summary>
/// Callback signature taking a single int, named diffcultAdd.
/// </summary>
public delegate void DiffcultUpgradeDelegate(int diffcultAdd);
