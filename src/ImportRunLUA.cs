/*
 * Plain settings holder with no methods. It stores script text, run flags and timing, the expected
 * output type and references to the components a script can use, all as public fields that Unity
 * serializes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Used for importing runlua settings that are not serializable by 
/// LittleEngineer editor
/// </summary>
public class ImportRunLUA : MonoBehaviour
{
    [SerializeField]
    public outputType m_DataType;

    [SerializeField]
    public bool RunScript;
    [SerializeField]
    public bool RunEveryInterval;
    /// <summary>
    /// waitTime has no SerializeField attribute, but it is public, so Unity still serializes it.
    /// </summary>
    public float waitTime;
    [SerializeField]
    public bool m_RunInLevelEditor;

    [Header("Components")]
    [SerializeField]
    public AudioSource m_AudioSource;
    [SerializeField]
    public Animator m_Animator;
    [SerializeField]
    public MeshRenderer m_Mesh;
    [SerializeField]
    public SpriteRenderer m_Sprite;
    [SerializeField]
    public Collider m_Collider;
    [SerializeField]
    public Rigidbody m_Rigidbody;
    [SerializeField]
    public ParticleSystem m_Particles;
    [SerializeField]
    public TrailRenderer m_Trail;
    [SerializeField]
    public Light m_Light;
    [SerializeField]
    public GameObject m_TextObj;
    [SerializeField]
    public TextMesh m_Text;
    [SerializeField]
    public Camera m_Camera;
    [SerializeField]
    public UnityEngine.Video.VideoPlayer m_Video;
    [SerializeField]
    public LineRenderer m_Line;
    public List<Vector3> m_LinePoints = new List<Vector3>();

    [SerializeField, TextArea(10, 15)]
    public string script = "";

    [SerializeField]
    public float RunInterval = 3;


    //Outputs to their respective types
    public enum outputType
    {
        /// <summary>
        /// Void is the first value, so a new component starts with m_DataType set to Void.
        /// </summary>
        Void,
        Number,
        Text,
        Bool,
        Vector3,
        Vector2
    }
}
