/*
 * Moves a decorative vehicle steadily along its negative up axis and wraps it between z -75 and
 * 75. At each wrap, and once at start, it takes a new mesh from CharacterManager.
 */
using UnityEngine;

public class Vehicle : MonoBehaviour
{
    const float Speed = 5f;
    const float Z_MIN = -75f;
    const float Z_MAX = 75f;

    Transform tm;
    Vector3 position;
    MeshFilter meshFilter;

    #region Unity On
    void Awake()
    {
        tm = transform;
        position = transform.position;
        meshFilter = GetComponent<MeshFilter>();
    }

    void Start()
    {
        Change();
    }

    void LateUpdate()
    {
        // Moves 5 units per second against the object's up direction.
        position -= tm.up * Speed * Time.deltaTime;
        tm.position = position;
        // A wrap changes only the stored position, so the jump to the other end shows on the next
        // frame.
        if(position.z < Z_MIN)
        {
            position.z = Z_MAX;
            Change();
        }
        else if(position.z > Z_MAX)
        {
            position.z = Z_MIN;
            Change();
        }
    }
    #endregion

    #region Private Method
    void Change()
    {
        meshFilter.sharedMesh = CharacterManager.Instance.GetVehicle();
    }
    #endregion
}
