/*
 * Drives a clickable axis navigator: a TouchInteraction raycasts the navigator's layer through
 * RendererCamera, hovering a face darkens it, and clicking a side face turns the main camera over
 * 0.5 s to look along that side's direction. Each frame NaviRoot is counter-rotated against the
 * camera. Once the camera leaves an axis-aligned pose, every face is shown again in its base
 * color. Navis, _naviRenders, _colors and _directions are parallel lists indexed by ENaviType, and
 * _enableNaviUpdate blocks clicks while a turn runs.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using Wing.Utils;
namespace Wing.Gizmos
{
    public class CameraNavigator : MonoBehaviour
    {
        public const int ElementType = 999;

        /// <summary>
        /// The order must match _directions, _colors and the NaviRoot child order. ElementTag IDs are
        /// these indices as text.
        /// </summary>
        public enum ENaviType
        {
            PX,
            NX,
            PY,
            NY,
            PZ,
            NZ,
            Center,
        }

        public Vector3 Pos = new Vector3(0.8f, 0.8f, 1f);

        public Camera RendererCamera;

        public GameObject NaviRoot;

        private Camera _camera;

        private TouchInteraction _interaction;

        // Use this for initialization
        void Start()
        {
            _camera = Camera.main;
            // AddComponent runs TouchInteraction.Awake at once, so the Set call after it replaces
            // Awake's main-camera and all-layer defaults; the mask keeps only this object's layer.
            _interaction = gameObject.AddComponent<TouchInteraction>();
            _interaction.Set(RendererCamera, 1 << gameObject.layer);
            _interaction.HoverTargetChangedEvent += _interaction_HoverTargetChangedEvent;
            _interaction.SelectedEvent += _interaction_SelectedEvent;
            for (int i =0;i < NaviRoot.transform.childCount; ++i)
            {
                var child = NaviRoot.transform.GetChild(i);
                Navis.Add(child.gameObject);
                var render = child.GetComponent<MeshRenderer>();
                _naviRenders.Add(render);
            }
        }

        private List<GameObject> Navis = new List<GameObject>();

        private List<Vector3> _directions = new List<Vector3>() { Vector3.left, Vector3.right, Vector3.down, Vector3.up, Vector3.back, Vector3.forward, Vector3.zero };

        private List<Color> _colors = new List<Color>() { Color.red, Color.white, Color.green, Color.white, Color.blue, Color.white, Color.white };
        private List<MeshRenderer> _naviRenders = new List<MeshRenderer>();
        private bool _enableNaviUpdate = true;
        private void _interaction_SelectedEvent(ElementTag tag)
        {
            if(_enableNaviUpdate == false)
            {
                return;
            }
            // Every face gets its base color and is shown again first, so a face hidden by the
            // previous turn comes back.
            for(int i =0;i < Navis.Count; ++i)
            {
                _naviRenders[i].material.color = _colors[i];
                Navis[i].SetActive(true);
            }
            if(tag != null)
            {
                // The tag ID is the face index as text, so "2" selects PY.
                int index = int.Parse(tag.ID);
                if(index != (int)ENaviType.Center)
                {
                    _enableNaviUpdate = false;
                    Vector3 newRot = Quaternion.LookRotation(_directions[index], Vector3.up).eulerAngles;
                    var combinedColor = _naviRenders[index].material.color;
                    var tween = _camera.transform.DORotate(newRot, 0.5f);

                    tween.OnComplete(() =>
                    {
                        _enableNaviUpdate = true;
                        Navis[index].SetActive(false);
                    });
                    tween.OnUpdate(() =>
                    {
                        // Alpha falls with elapsed time: at 0.25 s of the 0.5 s turn it is 0.5,
                        // and the face is hidden when the turn completes.
                        combinedColor.a = 1f - tween.ElapsedPercentage();
                        _naviRenders[index].material.color = combinedColor;
                    });
                    tween.Play();
                }
            }
        }

        private void _interaction_HoverTargetChangedEvent(ElementTag tag)
        {
            if(_interaction.LastSelectedTag != null)
            {
                // LastSelectedTag is the tag hovered before this change, so its face gets its base
                // color back.
                var index = int.Parse(_interaction.LastSelectedTag.ID);
                _naviRenders[index].material.color = _colors[index];
            }
            if(tag != null)
            {
                var index = int.Parse(tag.ID);
                // Multiplying scales alpha too, e.g. red (1,0,0,1) becomes (0.3,0,0,0.3), so alpha
                // is forced back to 1.
                var combineColor = _naviRenders[index].material.color * 0.3f;
                combineColor.a = 1f;
                _naviRenders[index].material.color = combineColor;
            }
        }

        private void UpdateNavi()
        {
            // Counter-rotating the root makes the navigator show the world axes as seen from the
            // camera.
            NaviRoot.transform.rotation = Quaternion.Inverse(_camera.transform.rotation);

            var curAngle = _camera.transform.eulerAngles;

            var toleranceAngle = 20f;
            // (a + 45) % 90 - 45 is the offset from the nearest multiple of 90 for angles in
            // [0,360): 85 gives -5 and passes, 30 gives 30 and resets. A hidden face stays hidden
            // only while all three angles are within 20 degrees.
            if (Mathf.Abs((curAngle.x + 45f) % 90f - 45f) > toleranceAngle ||
                Mathf.Abs((curAngle.y + 45f) % 90f - 45f) > toleranceAngle || Mathf.Abs((curAngle.z + 45f) % 90f - 45f) > toleranceAngle)
            {
                for (int i = 0; i < Navis.Count; ++i)
                {
                    _naviRenders[i].material.color = _colors[i];
                    Navis[i].SetActive(true);
                }
            }
        }

        // Update is called once per frame
        void Update()
        {
            UpdateNavi();
        }
    }
}
