/*
 * Spins the object about z; with fixedRotation set, the speed is 1 − level/6 degrees per second,
 * reversing after level 6 and floored at −3.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float rotationSpeed;
    public bool fixedRotation = true;
    LevelManager levelManager;

    void Start()
    {
        levelManager = LevelManager._instance;
    }

    void Update()
    {
        if (fixedRotation)
        {
            rotationSpeed = 1 + Mathf.Max((-levelManager.currentLevel / 6f), -4);
        }
            transform.Rotate(0, 0, rotationSpeed * Time.deltaTime);
    }
}
