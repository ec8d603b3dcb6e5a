using System.Collections.Generic;

/// <summary>
/// Waypoint data of a RunLUA (makeWaypoint): point pointNo of path pathNo. A follower that
/// arrives waits minWait to maxWait seconds (maxWait -1: minWait) and runs arriveScript; at the
/// path's end or at a junction it goes on along one of endPathsFwd (moving forward) or
/// endPathsBak (moving back).
/// </summary>
[System.Serializable]
public class Waypoint
{
    public bool isActive;
    public int pathNo;
    public int pointNo;
    public float minWait;
    public float maxWait = -1;
    public bool isJunction;
    public List<int> endPathsFwd = new List<int>();
    public List<int> endPathsBak = new List<int>();
    public string arriveScript = "";
}
