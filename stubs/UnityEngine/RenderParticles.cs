// Stands in for part of the Unity engine: the particle system, its modules and renderer.
// Data holders only: the module structs write through to their system; no particles are simulated.
namespace UnityEngine
{
    public enum ParticleSystemShapeType { Sphere = 0, Hemisphere = 2, Cone = 4, Box = 5, Mesh = 6, ConeVolume = 7, Circle = 10, Rectangle = 18 }
    public enum ParticleSystemRenderMode { Billboard, Stretch, HorizontalBillboard, VerticalBillboard, Mesh, None }

    // A system comes with its renderer, as in the engine.
    [RequireComponent(typeof(ParticleSystemRenderer))]
    public partial class ParticleSystem : Component
    {
        MinMaxCurve m_StartLifetime = 5f, m_StartSpeed = 5f, m_GravityModifier = 0f, m_StartSize = 1f, m_StartRotation = 0f, m_RateOverTime = 10f;
        MinMaxGradient m_StartColor = new Color(1f, 1f, 1f, 1f);
        ParticleSystemShapeType m_ShapeType = ParticleSystemShapeType.Cone;
        float m_Angle = 25f, m_Radius = 1f;
        bool m_Playing;

        public float time { get; set; }
        public bool isPlaying { get { return m_Playing; } }

        /// <summary>
        /// The withChildren argument is ignored, so child systems are neither played nor stopped,
        /// unlike Unity, which by default applies these calls to child particle systems too.
        /// </summary>
        public void Play(bool withChildren = true) { m_Playing = true; }
        public void Stop(bool withChildren = true) { m_Playing = false; }
        public void Clear(bool withChildren = true) { }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }
        public ShapeModule shape { get { return new ShapeModule(this); } }

        public partial struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve startLifetime { get { return m_System.m_StartLifetime; } set { m_System.m_StartLifetime = value; } }
            public MinMaxCurve startSpeed { get { return m_System.m_StartSpeed; } set { m_System.m_StartSpeed = value; } }
            public MinMaxCurve gravityModifier { get { return m_System.m_GravityModifier; } set { m_System.m_GravityModifier = value; } }
            public MinMaxCurve startSize { get { return m_System.m_StartSize; } set { m_System.m_StartSize = value; } }
            public MinMaxCurve startRotation { get { return m_System.m_StartRotation; } set { m_System.m_StartRotation = value; } }
            public MinMaxGradient startColor { get { return m_System.m_StartColor; } set { m_System.m_StartColor = value; } }
        }

        public partial struct EmissionModule
        {
            readonly ParticleSystem m_System;
            internal EmissionModule(ParticleSystem system) { m_System = system; }
            public MinMaxCurve rateOverTime { get { return m_System.m_RateOverTime; } set { m_System.m_RateOverTime = value; } }
        }

        public partial struct ShapeModule
        {
            readonly ParticleSystem m_System;
            internal ShapeModule(ParticleSystem system) { m_System = system; }
            public ParticleSystemShapeType shapeType { get { return m_System.m_ShapeType; } set { m_System.m_ShapeType = value; } }
            public float angle { get { return m_System.m_Angle; } set { m_System.m_Angle = value; } }
            public float radius { get { return m_System.m_Radius; } set { m_System.m_Radius = value; } }
        }

        public partial struct MinMaxCurve
        {
            public float constant { get; set; }
            public MinMaxCurve(float constant) { this.constant = constant; }
            public static implicit operator MinMaxCurve(float constant) { return new MinMaxCurve(constant); }
        }

        public partial struct MinMaxGradient
        {
            public Color color { get; set; }
            public MinMaxGradient(Color color) { this.color = color; }
            public static implicit operator MinMaxGradient(Color color) { return new MinMaxGradient(color); }
        }
    }

    public partial class ParticleSystemRenderer : Renderer
    {
        public ParticleSystemRenderMode renderMode { get; set; }
        public Mesh mesh { get; set; }
    }
}
