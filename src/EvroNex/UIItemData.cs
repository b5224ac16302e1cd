namespace EvroNex
{

/// <summary>
/// The data of one cell of a UIItemGrid; each slot type reads its own subclass.
/// </summary>
public class UIItemData
{
}

}
