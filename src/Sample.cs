/*
 * Drives a transform-gizmo demo: a dropdown picks move, scale or rotate, a toggle enables snapping
 * for all three, and an input field edits the current type's snap precision. Choosing a type hides
 * the previous gizmo, fetches one from GizmosManager, places it on Target and wires its callback
 * to change Target.
 */
using UnityEngine;
using UnityEngine.UI;
using Wing.Gizmos;
using Wing.Utils;

public class Sample : MonoBehaviour
{
	public GameObject Target;

	GameObject mCurrentGizmos;
	EGizmosType mGizmosType;

	public Dropdown GizmosTypes;
	public Toggle SpanToggle;
	public InputField Precision;
	public GameObject SnapPanel;

	bool mMoveInitialized = false;
	bool mScaleInitialized = false;
	bool mRotateInitialized = false;

	void Start()
	{
		// The initial state is applied before the listeners are attached, so these calls do not
		// trigger the handlers; snapping starts off with its panel hidden.
		onTypeChanged((int)mGizmosType);
		onSnapEnableChanged(false);
		GizmosTypes.onValueChanged.AddListener(onTypeChanged);
		SpanToggle.onValueChanged.AddListener(onSnapEnableChanged);
		Precision.onValueChanged.AddListener(onPrecisionChanged);
	}

	void onTypeChanged(int id)
	{
		// The dropdown index is cast directly, so the option order must match the EGizmosType
		// order.
		mGizmosType = (EGizmosType)id;
		SetGizmos(mGizmosType);

		// mGizmosType is set before the field text, so if writing the text raises its
		// value-changed event, the value goes back to the newly chosen snap type.
		switch (mGizmosType)
		{
			case EGizmosType.Move:
				Precision.text = SnapFactory.Instance.Get(ESnapType.Move).Precision.ToString();
				break;
			case EGizmosType.Scale:
				Precision.text = SnapFactory.Instance.Get(ESnapType.Scale).Precision.ToString();
				break;
			case EGizmosType.Rotate:
				Precision.text = SnapFactory.Instance.Get(ESnapType.Rotate).Precision.ToString();
				break;
		}
	}

	void onPrecisionChanged(string value)
	{
		float precision = 0;
		// Text that does not parse as a float is ignored and leaves the precision unchanged.
		if (float.TryParse(value, out precision))
		{
			switch (mGizmosType)
			{
				case EGizmosType.Move:
					SnapFactory.Instance.Get(ESnapType.Move).Precision = precision;
					break;
				case EGizmosType.Scale:
					SnapFactory.Instance.Get(ESnapType.Scale).Precision = precision;
					break;
				case EGizmosType.Rotate:
					SnapFactory.Instance.Get(ESnapType.Rotate).Precision = precision;
					break;
			}
		}
	}

	void onSnapEnableChanged(bool value)
	{
		SnapFactory.Instance.Get(ESnapType.Move).Enable = value;
		SnapFactory.Instance.Get(ESnapType.Scale).Enable = value;
		SnapFactory.Instance.Get(ESnapType.Rotate).Enable = value;
		SnapPanel.SetActive(value);
	}

	// Update is called once per frame
	void Update()
	{

	}

	void SetGizmos(EGizmosType gtype)
	{
		if (mCurrentGizmos != null)
		{
			mCurrentGizmos.SetActive(false);
		}
		switch (gtype)
		{
			case EGizmosType.Move:
				mCurrentGizmos = SetMove();
				break;
			case EGizmosType.Scale:
				mCurrentGizmos = SetScale();
				break;
			case EGizmosType.Rotate:
				mCurrentGizmos = SetRotate();
				break;
		}
		if (mCurrentGizmos != null)
		{
			// The gizmo is placed at the target's position and takes its world rotation.
			mCurrentGizmos.transform.position = Target.transform.position;
			mCurrentGizmos.transform.rotation = Target.transform.rotation;
			mCurrentGizmos.SetActive(true);
		}
	}

	GameObject SetMove()
	{
		var move = GizmosManager.Instance.GetSingleMove();
		// The flag adds the handler only on the first call, so switching back to Move does not
		// subscribe another handler each time.
		if (!mMoveInitialized)
		{
			move.OnMove += (float dx, float dy, float dz) =>
			{
				Target.transform.Translate(dx, dy, dz);
			};
			mMoveInitialized = true;
		}
		return move.gameObject;
	}

	GameObject SetScale()
	{
		var scale = GizmosManager.Instance.GetSingleScale();
		if (!mScaleInitialized)
		{
			scale.OnScale += (float dx, float dy, float dz) =>
			{
				// Deltas are added to the local scale; e.g. (1, 1, 1) with dx 0.5 becomes (1.5, 1,
				// 1).
				Target.transform.localScale += new Vector3(dx, dy, dz);
			};
			mScaleInitialized = true;
		}
		return scale.gameObject;
	}

	GameObject SetRotate()
	{
		var rotate = GizmosManager.Instance.GetSingleRotate();
		rotate.EnableFreeRotate = true;
		if (!mRotateInitialized)
		{
			rotate.OnRotate += (float dx, float dy, float dz) =>
			{
				Target.transform.Rotate(new Vector3(dx, dy, dz));
			};
			mRotateInitialized = true;
		}
		return rotate.gameObject;
	}
}
