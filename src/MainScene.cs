/*
 * Runs the character selection carousel. Awake sets up every selectable item, collects the indices
 * not yet shown into a pool, and shows the items listed in the user's friends list. A scroll value
 * moves the carousel row sideways and flips the swipe direction, which the items read through
 * Forward to turn. It also keeps a path-to-mesh table filled by the items, which other scenes use
 * to get character meshes at random or by path.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainScene : SSingleton<MainScene>
{
    public const float OFFSET_X = 1.3f;
    public const float OFFSET_X_HALF = 0.65f;

    Transform tm;
    public Transform tmCharacters;
    UICharacterSelectItem[] characters;
    Vector3 posCharacters;

    public TMPro.TextMeshPro txtName;
    public GameObject objHand;

    Dictionary<string, Mesh> meshes = new Dictionary<string, Mesh>();

    public int Count { get; private set; }
    public float Forward { get { return IsSwipeLeft ? -90f : 90f; } }
    public bool IsSwipeLeft { get; private set; }
    float lastPos;

    List<int> remain;

    #region Unity On
    void Awake()
    {
        tm = transform;
        characters = tmCharacters.GetComponentsInChildren<UICharacterSelectItem>(true);
        Count = characters.Length;
        // Pool of character indices not yet shown; friends are removed from it in Awake and
        // GetNextCharacter takes from it.
        remain = new List<int>(Count);

        for (int i = 0; i < Count; i++)
        {
            characters[i].Init(i);
            remain.Add(i);
        }

        posCharacters = tmCharacters.localPosition;

        for (int i = 0, cnt = UserData.Current.FriendsCount; i < cnt; i++)
        {
            int index = UserData.Current.Friends[i];
            characters[index].Show(i);
            remain.Remove(index);
        }
    }
    #endregion

    #region Public Method
    public void Show()
    {
        gameObject.SetActive(true);

        // The hand hint appears only when tutorial 0 is done and tutorial 1 is not.
        if(UserData.Current.Tutorials[0] && !UserData.Current.Tutorials[1])
        {
            objHand.SetActive(true);
        }
    }

    public void OnValueChanged(Vector2 pos)
    {
        // IsSwipeLeft flips whenever the scroll value changes direction, so it is true while pos.x
        // is rising and false while it falls.
        if(IsSwipeLeft && lastPos > pos.x || !IsSwipeLeft && lastPos < pos.x)
        {
            ChangeDirection();
        }
        lastPos = pos.x;
        // Scales the scroll value across the shown items spaced OFFSET_X apart. With 5 friends and
        // pos.x 0.5 the row moves 0.5 * 1.3 * 4 = 2.6, which brings item 2, placed at -2.6, to 0.
        posCharacters.x = pos.x * OFFSET_X * (UserData.Current.FriendsCount - 1);
        tmCharacters.localPosition = posCharacters;
    }
    #endregion

    #region Private Method
    void ChangeDirection()
    {
        IsSwipeLeft = !IsSwipeLeft;
    }

    public void AddMesh(string path, Mesh mesh)
    {
        // Dictionary.Add throws on a repeated path, so each item must register a distinct key.
        meshes.Add(path, mesh);
    }

    public Mesh GetCharacter(string path)
    {
        return meshes[path];
    }

    public int GetCharacterIndex()
    {
        // Random.Range with ints excludes the upper bound, so the result is 0 to count - 1.
        return Random.Range(0, meshes.Keys.Count);
    }

    public void SetCharacterName(string name)
    {
        txtName.text = name;
    }

    public int GetNextCharacter()
    {
        // Picks a random remaining index and removes it; the pool must not be empty, or the
        // indexing throws.
        int index = remain[Random.Range(0, remain.Count)];
        remain.Remove(index);
        return index;
    }

    public void Reload()
    {
        for(int i = 0, length = UserData.Current.FriendsCount; i < length; i++)
        {
            int index = UserData.Current.Friends[i];
            // Show only places items that are still inactive, so friends already on display keep
            // their position.
            characters[index].Show(i);
        }
        MainPanel.Instance.Reload();
    }
    #endregion
}
