/*
 * Spins the object about its local Y axis at speed degrees per second, stepping once per physics
 * update.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float speed;

    private void FixedUpdate()
    {
        Transform t = transform;
        Quaternion rotation = t.localRotation;
        Vector3 euler = rotation.eulerAngles;
        euler.y += speed * Time.fixedDeltaTime;
        t.localRotation = Quaternion.Euler(euler);
    }
}
