/*
 * Slider that tracks a bound transform on screen. FixedUpdate and ShowValue move it to the
 * target's screen position, and the setters change the slider's range and value.
 * CompareAndSetMaxValue writes maxValue only when it differs.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPowerBar : MonoBehaviour {
	protected Transform bindTrans;
	protected Slider ValueSider;

	#region Public
	private void Awake() {
		ValueSider=this.GetComponentInChildren<Slider>();
	}

	public void FixedUpdate () {
		if (null != bindTrans) {
			this.transform.position=Camera.main.WorldToScreenPoint(bindTrans.position);
		}
	}

	public void BindTarget(Transform inTarget) {
		bindTrans=inTarget.transform;
	}

	public void CompareAndSetMaxValue(float val) {
		if (ValueSider.maxValue != val) {
			ValueSider.maxValue=val;
		}
	}

	public void SetMaxValue(float val) {
		ValueSider.maxValue=val;
	}

	public void SetValue(float val) {
		ValueSider.value=val;
	}

	/// <summary>
	/// The integer is widened to float for the slider.
	/// </summary>
	public void UpdateValue(int currValue) {
		SetValue(currValue);
	}

	public void ShowValue(bool isShow=true) {
		this.gameObject.SetActive(isShow);
		if (isShow && null!=bindTrans) {
			this.transform.position=Camera.main.WorldToScreenPoint(bindTrans.position);
		}
	}
	#endregion
}
