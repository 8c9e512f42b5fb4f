/// <summary>
/// Holds per-character rows read through GoogleDocAPI: each Data reads row seq + 1, so seq 0 reads
/// row 1, and takes path from column 2 and name from the English column 3.
/// </summary>
public class CharacterData : BaseDataContainer<CharacterData.Data>
{
    public class Data : BaseData
    {
        private const int INDEX_PATH = 2;
        private const int INDEX_ENGLISH = 3;
        private const int INDEX_KOREAN = 4;


        public string path;
        public string name;

        public override void Init(string docName, int seq)
        {
            base.Init(docName, seq);
            var index = seq + 1;
            path = GoogleDocAPI.GetValue<string>(docName, index, INDEX_PATH);
            name = GoogleDocAPI.GetValue<string>(docName, index, INDEX_ENGLISH);
        }
    }
}
