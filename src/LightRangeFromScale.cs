/*
 * Each frame, if a light is assigned, sets its range to this object's local x scale times
 * m_DefaultScale; for example, scale 2 with the default 10 gives range 20.
 */
using UnityEngine;
using DG.Tweening;

public class LightRangeFromScale : MonoBehaviour
{
    [SerializeField] private Light m_Light;

    private void Update()
    {
        if(m_Light != null)
        {
            m_Light.range = transform.localScale.x * m_DefaultScale;
        }
    }

    [SerializeField] private float m_DefaultScale = 10;
}
