/// <summary>
/// One row of a data sheet.
/// </summary>
public class BaseData
{
    public int index;

    public virtual void Init(string docName, int seq)
    {
        index = seq;
    }
}
