/*
 * Enables or disables the listed mesh and skinned mesh renderers to follow
 * LevelHandler.HidePlayer, acting only on frames where the flag has flipped.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowHidePlayer : MonoBehaviour
{
    [SerializeField]
    private List<MeshRenderer> playerRenderers = new List<MeshRenderer>();

    [SerializeField]
    private List<SkinnedMeshRenderer> playerSkinRenderers = new List<SkinnedMeshRenderer>();

    /// <summary>
    /// 1 when hidden, 0 when shown; both start at -1 so the first Update always differs from
    /// lastState and applies the current flag.
    /// </summary>
    private int hideState = -1;
    private int lastState = -1;

    // Update is called once per frame
    void Update()
    {
        if (LevelHandler.HidePlayer)
        {
            hideState = 1;
        }
        else
        {
            hideState = 0;
        }

        if (hideState != lastState)
        {
            lastState = hideState;
            updateRenderers();
        }
    }

    void updateRenderers()
    {
        // Every listed renderer gets the same enabled state; an empty list simply does nothing.
        foreach (MeshRenderer mr in playerRenderers)
        {
            if (hideState == 0)
            {
                mr.enabled = true;
            }
            else
            {
                mr.enabled = false;
            }
        }

        foreach (SkinnedMeshRenderer smr in playerSkinRenderers)
        {
            if (hideState == 0)
            {
                smr.enabled = true;
            }
            else
            {
                smr.enabled = false;
            }
        }
    }
}
