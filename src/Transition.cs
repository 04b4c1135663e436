/*
 * Animates one object in or out during a product swap, by scale or by alpha, and removes itself
 * when finished. startTransition records the starting state and, for an incoming product, shrinks
 * or hides it first. Each FixedUpdate then calls transitionEnded, which advances the effect one
 * step and reports whether it is done. When it is done the component destroys itself and OnDestroy
 * snaps the final value; for an outgoing product it then asks CatalogManager to instantiate the
 * selected wheel.
 */
using UnityEngine;

public class Transition : MonoBehaviour {

	private const float minScaleFactor = 0.4f;
	private const float scaleInc = 0.05f;
	private const float fadeInc = 0.05f;
	private TransitionEffect transitionEffect;
	/// <summary>
	/// Time limit in seconds; reaching either this or the target value ends the transition,
	/// whichever comes first.
	/// </summary>
	private float transitionDuration = 9.5f;
	private float transitionIniTime;
	private bool transitionInProcess = false;
	public TransitionProduct productType;
	private float productAlpha = 1f;
	private Vector3 objectScale;
	private GUIWrapper gwElem;

	/// <summary>
	/// Runs on the physics step, so the fixed per-step increments set a speed tied to the fixed
	/// timestep, not to the frame rate.
	/// </summary>
	void FixedUpdate () {
		if (transitionInProcess && transitionEnded()) {
			transitionInProcess = false;
			Destroy(this);
		}
	}

	public void startTransition(TransitionProduct product, TransitionEffect effect){
		transitionEffect = effect;
		transitionInProcess = true;
		productType = product;
		transitionIniTime = Time.time;
		gwElem = transform.GetComponent<GUIWrapper>();

		if (product == TransitionProduct.oldProduct) {
			switch (transitionEffect) {
			case TransitionEffect.scale:
				objectScale = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);
				break;
			case TransitionEffect.fade:
				break;
			}
		} else if (product == TransitionProduct.newProduct) {
			switch (transitionEffect) {
			case TransitionEffect.scale:
				objectScale = new Vector3 (transform.localScale.x, transform.localScale.y, transform.localScale.z);
				// An incoming product starts at 40% of its stored scale and grows back to it; it
				// is made visible only after this, so it never appears at full size first.
				transform.localScale = objectScale * minScaleFactor;
				break;
			case TransitionEffect.fade:
				productAlpha = 0f;
				setAlpha(transform,productAlpha);
				break;
			}
			RenderUtils.setVisible(transform, true);
		}

		if (gwElem && !gwElem.Visible)
		{
			gwElem.Visible = true;
		}

	}

	/// <summary>
	/// Advances the effect as well as testing it, so each call moves the animation one step.
	/// </summary>
	public bool transitionEnded(){
		bool result = false;

		if (productType == TransitionProduct.oldProduct) {
			switch (transitionEffect) {
			case TransitionEffect.scale:
				// Each step subtracts 5% of the current scale, multiplied per axis by the stored
				// scale; with a stored scale of (1,1,1) the scale is multiplied by 0.95 and falls
				// below 0.4 after 18 steps.
				transform.localScale -= Vector3.Scale (objectScale, transform.localScale) * scaleInc;
				result = (Time.time - transitionIniTime > transitionDuration || transform.localScale.sqrMagnitude <= (objectScale * minScaleFactor).sqrMagnitude);
				break;
			case TransitionEffect.fade:
				productAlpha -= fadeInc;
				setAlpha(transform,productAlpha);
				result = (Time.time - transitionIniTime > transitionDuration || productAlpha <= 0f);
				break;
			}
		} else if (productType == TransitionProduct.newProduct) {
			switch (transitionEffect) {
			case TransitionEffect.scale:
				transform.localScale += Vector3.Scale (transform.localScale, objectScale) * scaleInc;
				result = (Time.time - transitionIniTime > transitionDuration || transform.localScale.sqrMagnitude >= objectScale.sqrMagnitude);
				break;
			case TransitionEffect.fade:
				productAlpha += fadeInc;
				setAlpha(transform,productAlpha);
				result = (Time.time - transitionIniTime > transitionDuration || productAlpha >= 1f);
				break;
			}
		}
		return result;
	}

	private void setAlpha(Transform t, float productAlpha)
	{
		if (gwElem)
		{
			gwElem.SetAlpha = productAlpha;
		}
		else
		{
			RenderUtils.setAlpha(t, productAlpha);
		}
	}

	void OnDestroy(){
		// Forces the exact end value, since the last increment can overshoot or the time limit can
		// cut it short. The picture element gets its full scale back instead, as it is reused for
		// the next wheel, whose transition starts from the scale it finds.
		if (productType == TransitionProduct.oldProduct) {
			switch (transitionEffect) {
			case TransitionEffect.scale:
				transform.localScale = gwElem ? objectScale : objectScale * minScaleFactor;
				break;
			case TransitionEffect.fade:
				productAlpha = 0;
				setAlpha(transform,productAlpha);
				break;
			}
			CatalogManager.InstantiateSelectedWheel();
		} else if (productType == TransitionProduct.newProduct) {
			switch (transitionEffect) {
			case TransitionEffect.scale:
				transform.localScale = objectScale;
				break;
			case TransitionEffect.fade:
				productAlpha = 1;
				setAlpha(transform,productAlpha);
				break;
			}
		}
	}
		
}
