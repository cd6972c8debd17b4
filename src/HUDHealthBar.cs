using UnityEngine;
using UnityEngine.UI;

public class HUDHealthBar : MonoBehaviour {
	[SerializeField]
	protected bool NeedTrans=true;

	protected Text NameText;
	protected Slider HealthSider;
	protected Image HealthFilled;
	protected ATargetable bindTarget;
	protected Transform bindTrans;
	/// <summary>
	/// Far-off sentinel position before any target is bound.
	/// </summary>
	protected Vector3 prevTransPos=Vector3.one * -1000;

	private TweenAlpha HealthTweenAlpha;
	private bool isAllShow=false;
	private bool isHealthShow=false;
	private bool isHealthBlink=false;
	private float showElapsedTime=0;
	private float blinkElapsedTime=0;

	private void Awake() {
		NameText=this.GetComponentInChildren<Text>();
		HealthSider=this.GetComponentInChildren<Slider>();
		HealthTweenAlpha=HealthSider.GetComponentInChildren<TweenAlpha>();
		HealthFilled=HealthTweenAlpha.gameObject.GetComponent<Image>();
		HealthTweenAlpha.enabled=false;
	}

	/// <summary>
	/// Fixs the update.
	/// </summary>
	public void FixedUpdate () {
		if (null==bindTarget) {
			return;
		}

		if (isHealthShow) {
			if (NeedTrans) {
				this.transform.position=Camera.main.WorldToScreenPoint(bindTrans.position);
			}

			// Hides the bar once its timer expires, unless always-show is on. Always-show is set
			// while health is at or below 0.4 of max.
			if (!isAllShow && Time.time >= showElapsedTime) {
				isHealthShow=false;
				showElapsedTime=0;
				this.gameObject.SetActive(false);
			}

			// Max health can change while bound, so the max is resynced and the colour recomputed.
			if (null!= HealthSider && HealthSider.maxValue != bindTarget.MaxHealth) {
				HealthSider.maxValue=bindTarget.MaxHealth;
				doUpdateHealthColor();
			}
		}

		// Blinking stops HBLINK_COLOR_TIME seconds after the last trigger.
		if (isHealthBlink && Time.time >= blinkElapsedTime) {
			isHealthBlink=false;
			blinkElapsedTime=0;
			HealthTweenAlpha.enabled=false;
		}
	}

	/// <summary>
	/// Bind the specified target.
	/// </summary>
	/// <param name="inTarget">In target.</param>
	public void BindTarget(ATargetable inTarget) {
		// Unsubscribes from the previous target so its health changes no longer drive this bar.
		ATargetable oldIns=bindTarget;
		if(null!=oldIns){
			oldIns.OnNotify_HealthChanged-=UpdateHealth;
		}

		bindTarget=inTarget;
		bindTrans=(null != inTarget)? inTarget.transform : null;

		if (null != bindTarget) {
			bindTarget.OnNotify_HealthChanged+=UpdateHealth;
			if (null!=HealthSider)
				HealthSider.maxValue=bindTarget.MaxHealth;
			
			// Passing 0 as the old health shows the bar for any nonzero current health.
			UpdateHealth(0, bindTarget.Health);
		}
	}

	/// <summary>
	/// Sets the name.
	/// </summary>
	/// <param name="inName">In name.</param>
	public void SetName(string inName) {
		if(null!=NameText)
			NameText.text=inName;
	}

	/// <summary>
	/// Sets the health.
	/// </summary>
	/// <param name="val">Value.</param>
	public void SetHealth(float val) {
		if (null==HealthSider) HealthSider=this.GetComponentInChildren<Slider>();
		HealthSider.value=val;
		doShowHealth(true);
	}

	/// <summary>
	/// Sets whether to always show the HUD information
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> isShow.</param>
	public void SetAlwaysShow(bool isShow=true) {
		isAllShow=isShow;
		// Needs a bound target.
		SetHealth( bindTarget.Health );
	}

	/// <summary>
	/// Sets the red name.
	/// </summary>
	public void SetRedName() {
		if (null!=NameText) {
			NameText.color = Color.red;
		}
	}

	/// <summary>
	/// Updates the health.
	/// </summary>
	/// <param name="oldHealth">Old health.</param>
	/// <param name="currHealth">Curr health.</param>
	public void UpdateHealth(int oldHealth, int currHealth) {
		// Zero health is skipped. Example: 30 of 100 gives 0.3, which is at or below 0.4, so the
		// bar stays shown.
		if (oldHealth != currHealth && 0 < currHealth) {
			float rate=(float)currHealth / (float)HealthSider.maxValue;
			SetAlwaysShow(rate<=GlobalConst.HEALTH_LOW_RATE);
			doBlinkHealth();
		}
	}

	/// <summary>
	/// Dos the update health color.
	/// </summary>
	protected void doUpdateHealthColor() {
		// Example: 50/100 is yellow; 39/100 is red and also starts blinking.
		float rate=HealthSider.value / HealthSider.maxValue;
		if (rate < GlobalConst.HEALTH_LOW_RATE) {
			HealthFilled.color = Color.red;
			doBlinkHealth();
		} else if (rate < GlobalConst.HEALTH_MIDDLE_RATE) {
			HealthFilled.color = Color.yellow;
		} else {
			HealthFilled.color = Color.green;
		}
	}

	/// <summary>
	/// Dos the show health.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	protected void doShowHealth(bool isShow=true) {
		isHealthShow=isShow;
		this.gameObject.SetActive(isShow);
		// Stays visible until 1.5 seconds from now.
		showElapsedTime=isShow? Time.time + GlobalConst.HBLINK_COLOR_TIME : 0;

		if (isShow) {
			doUpdateHealthColor();
			if (null!=bindTarget && NeedTrans) {
				this.transform.position=Camera.main.WorldToScreenPoint(bindTrans.position);
			}
		}
	}

	/// <summary>
	/// Dos the blink health.
	/// </summary>
	/// <param name="isShow">If set to <c>true</c> is show.</param>
	public void doBlinkHealth(bool isShow=true) {
		// The tween is only enabled when a blink starts. Repeated calls just push the deadline
		// back.
		if (!isHealthBlink) {
			HealthTweenAlpha.enabled=true;
		}

		isHealthBlink=isShow;
		blinkElapsedTime=isShow? Time.time + GlobalConst.HBLINK_COLOR_TIME : 0;
	}
}
