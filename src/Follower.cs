using UnityEngine;

/// <summary>
/// Path follower data of a RunLUA (followPath): while isActive, RunLUA moves the object at
/// moveSpd to point currPoint of path pathNo (targetPoint, found again when null), then on to the
/// next point forward or back. forceAng, when 0 or more, is the fixed heading (y angle);
/// otherwise the object faces where it goes. waitTime is the wait left at the current point;
/// moveRandom picks the next path at random.
/// </summary>
[System.Serializable]
public class Follower
{
    public bool isActive;
    public int pathNo;
    public int currPoint;
    public bool moveForward = true;
    public GameObject targetPoint;
    public float moveSpd = 1;
    public float forceAng = -1;
    public float waitTime;
    public bool moveRandom;
}
