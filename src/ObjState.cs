using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saved transform states of one object (pushState/popState): push saves the parent and the
/// local position, rotation and scale on a stack; pop puts the last one back and drops it.
/// </summary>
public class ObjState
{
    public GameObject obj;
    private Stack<State> states = new Stack<State>();

    private struct State
    {
        public Transform parent;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
    }

    public ObjState(GameObject obj)
    {
        this.obj = obj;
    }

    public void push()
    {
        if (obj == null) return;
        Transform t = obj.transform;
        states.Push(new State { parent = t.parent, position = t.localPosition, rotation = t.localRotation, scale = t.localScale });
    }

    public void pop()
    {
        if (obj == null || states.Count == 0) return;
        State s = states.Pop();
        Transform t = obj.transform;
        if (t.parent != s.parent) t.parent = s.parent;
        t.localPosition = s.position;
        t.localRotation = s.rotation;
        t.localScale = s.scale;
    }
}
