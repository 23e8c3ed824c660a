/// <summary>
/// Marks anything the screen list can hold; GUIManagerCommon keeps open screens by this type.
/// </summary>
public interface IUICommonCtrlBase
{
}
