using UnityEngine;
using UnityEngine.Purchasing;
#if USE_OPTIMIZE || DEBUG_OPTIMIZE
using System.IO.Compression;
using Ionic.Zlib;
#endif

public class DataManager : SSingleton<DataManager>
{
    public CharacterData Character { get; private set; }

    private void Awake()
    {
        _instance = this;
        
        Character = new CharacterData();
        Character.Init("Characters");
    }
}
