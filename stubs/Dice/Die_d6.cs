// Stand-in for the dice package's six-sided die: reads the face that points up from the die's rotation.
using UnityEngine;

public class Die_d6 : MonoBehaviour
{
    protected Rigidbody body;
    public int value;

    public int Index { get; private set; }

    public bool Rolling
    {
        get { return body.velocity.magnitude > 0.1f || body.angularVelocity.magnitude > 0.1f; }
    }

    public void Init(int index)
    {
        Index = index;
    }

    protected virtual void Awake()
    {
        body = GetComponent<Rigidbody>();
    }

    // Local +y is 1, -y 6, +x 2, -x 5, +z 3, -z 4: the local axis closest to world up wins.
    protected virtual void Update()
    {
        Vector3 up = Quaternion.Inverse(transform.rotation) * Vector3.up;
        float ax = Mathf.Abs(up.x), ay = Mathf.Abs(up.y), az = Mathf.Abs(up.z);
        if (ay >= ax && ay >= az)
            value = up.y > 0f ? 1 : 6;
        else if (ax >= az)
            value = up.x > 0f ? 2 : 5;
        else
            value = up.z > 0f ? 3 : 4;
    }
}
