/// <summary>
/// Anything that can be shut as a popup through Close.
/// </summary>
public interface IBasePopup
{
    void Close();
}
