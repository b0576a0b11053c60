/*
 * Slides the credits panel in from the left or out to the right when the matching GM events
 * arrive. Each slide replaces any running position tween with a new one. On platforms other than
 * iPhone and Android it also moves UI selection to the relevant button.
 */
using UnityEngine;

public class CreditsPanel : MonoBehaviour, IGMEventListener
{
	private void Awake() {
		GameManager.Instance.RegisterIGMEventListener(this);
	}
	
	private void OnDestroy() {
		GameManager.DeregisterIGMEventListener(this);
	}
	
	public void EventFired(GMEvent e) {
		if (e.EventType == "CreditsPanel_In") {
			Debug.Log("Credits Panel In");
			var tweener = DestroyOldTweenerAddNew(this.gameObject);
			
			SetFromTo(false, tweener);
			// On mobile, selection is left alone because only the other platforms get a button
			// picked for navigation.
			if (Application.platform != RuntimePlatform.IPhonePlayer
			    && Application.platform != RuntimePlatform.Android) {
				UICamera.selectedObject = GameObject.Find("Button (Close Credits)");	
			}
		} else if (e.EventType == "CreditsPanel_Out") {
			var tweener = DestroyOldTweenerAddNew(this.gameObject);
			
			SetFromTo(true, tweener);
			if (Application.platform != RuntimePlatform.IPhonePlayer
			    && Application.platform != RuntimePlatform.Android) {
				UICamera.selectedObject = GameObject.Find("Button (Credits)");
			}
		}
	}
	
	private void SetFromTo(bool onScreen, TweenPosition tweener) {
		// The panel's x scale is used as its width. With width 400 and a 1024-wide screen the
		// off-screen offset is 400 + 512 = 912.
		float panelWidth =  tweener.transform.localScale.x;
		float screenWidth = Screen.width;
		
		// onScreen true means the panel is showing now, so it eases out to the right. False means
		// it eases in from the left to zero.
		if (onScreen) {
			tweener.from = Vector3.zero;
			tweener.to = new Vector3(panelWidth + (screenWidth / 2), 0, 0);
			tweener.method = UITweener.Method.EaseIn;
		} else {
			tweener.from = new Vector3(-(panelWidth + (screenWidth / 2)), 0, 0);
			tweener.to = Vector3.zero;
			tweener.method = UITweener.Method.EaseOut;
		}
	}

	private TweenPosition DestroyOldTweenerAddNew(GameObject tweeningObject) {
		var tweener = tweeningObject.GetComponent<TweenPosition>();
		// An existing tween is removed so two TweenPosition components never drive the panel at
		// once.
		if (tweener != null) {
			DestroyObject(tweener);
		}
		
		tweener = tweeningObject.AddComponent<TweenPosition>();
		// A one-shot style plays each slide once rather than looping or ping-ponging.
		tweener.style = UITweener.Style.Once;
		tweener.eventReceiver = this.gameObject;
		tweener.steeperCurves = true;
		
		return tweener;
	}
}
