using System.Collections.Generic;

/// <summary>
/// The rows of a data sheet after its header, up to the first empty row.
/// </summary>
public class BaseDataContainer<T> where T : BaseData, new()
{
    List<T> list = new List<T>();

    public void Init(string docName)
    {
        list.Clear();
        for (int seq = 0; !string.IsNullOrEmpty(GoogleDocAPI.GetValue<string>(docName, seq + 1, 0)); seq++)
        {
            var data = new T();
            data.Init(docName, seq);
            list.Add(data);
        }
    }

    public T GetData(int index)
    {
        return list[index];
    }
}
