/// <summary>
/// Callback signature given a product id, the shape of the store result handlers in MenuMain.
/// </summary>
public delegate void IAPResultDelegate(string id);
