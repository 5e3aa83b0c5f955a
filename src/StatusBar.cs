/*
 * Animated percentage bar drawn with a SimpleQuad. Subclasses override getPercent, and a coroutine
 * started from init polls it, eases the displayed value toward it and rescales the quad between
 * offsetZero and offsetFull. While the value changes, the bar fades in and stays up until
 * showDuration seconds after the last change, then fades out. updateStatusImmediate snaps to the
 * current value without animation. init must have run before either path touches the quad.
 */
using UnityEngine;
using System.Collections;

public class StatusBar : MonoBehaviour {
	/// <summary>
	/// offsetZero defaults to 0; only offsetFull starts at 1.0. A negative showDuration makes
	/// setVisible do nothing, so no fades start.
	/// </summary>
	public float offsetZero, offsetFull = 1.0f;
	public bool isLeftToRight;
	public float showDuration = 5.0f;
	public SimpleQuad quadBackground;
	protected bool visible;
	protected SimpleQuad quad;
	/// <summary>
	/// Starts at 0, so the bar grows from empty on its first update.
	/// </summary>
	protected int displayedPercent;
	protected float total;
	protected float fadeTime = 1.0f;
	protected Vector2 meshScale;
	protected float		timeNextHide;
	
	public int			varPercent;
	private bool		increase;
	
	private void Start() {
		init();
	}

	// initialize
	protected void init() {
		quad = GetComponent<SimpleQuad>();
		total = offsetFull - offsetZero;
		varPercent = 100;
		displayedPercent = 0;
		
		// start coroutine for update
		StartCoroutine(doUpdateStatus());
	}

	public virtual int getPercent() {
		return 100;
	}
	
	public void forceReset() {
		displayedPercent = 0;
	}
	
	protected IEnumerator doUpdateStatus() {
		// wait a frame for all elements to be set up
		yield return null;
		
		visible = true;
		
		while( true ) {
			varPercent = getPercent();
			// check for lower/upper bounds
			if ( varPercent < 0 ) {
				varPercent = 0;
			}
			else if ( varPercent > 100 ) {
				varPercent = 100;
			}
			
			// check if our percent has changed
			if( varPercent != displayedPercent ) {
				setVisible( true );
				
				if( varPercent > displayedPercent ) {
					// increment
					displayedPercent += 2;
					if( displayedPercent > varPercent ) {
						displayedPercent = varPercent;
					}
				}
				else {
					// decrement
					displayedPercent -= 2;
					if( displayedPercent < varPercent ) {
						displayedPercent = varPercent;
					}
				}
				
				// update mesh
				meshScale.y = 1;
				float f = displayedPercent * 0.01f;
				// Maps percent to width: with offsetZero 0.1 and offsetFull 1.0, total is 0.9, so
				// 50% gives 0.1 + 0.45 = 0.55.
				meshScale.x = offsetZero + ( f * total );
				if( isLeftToRight ) {
					quad.meshScaleParametricLeftToRight( meshScale );
				}
				else {
					quad.meshScaleParametric( meshScale );
				}
				
				yield return null;
			}
			else {
				setVisible( false );
				// While steady, the bar polls every half second and asks to hide; the hide only
				// takes effect once timeNextHide has passed.
				yield return new WaitForSeconds(0.5f);
			}
		}
	}
	
	public void updateStatusImmediate() {
		varPercent = getPercent();
		// check for lower/upper bounds
		if ( varPercent < 0 ) {
			varPercent = 0;
		}
		if ( varPercent > 100 ) {
			varPercent = 100;
		}
		
		// Snaps without easing and without changing visibility.
		displayedPercent = varPercent;
		
		// update mesh
		meshScale.y = 1;
		float f = displayedPercent * 0.01f;
		meshScale.x = offsetZero + ( f * total );
		if( isLeftToRight ) {
			quad.meshScaleParametricLeftToRight( meshScale );
		}
		else {
			quad.meshScaleParametric( meshScale );
		}

	}
	
	protected void setVisible( bool b ) {
		// Visibility only changes while the quad is enabled; each show request pushes the hide
		// deadline to showDuration seconds from now.
		if( showDuration < 0 ) {
			return;
		}
		if( !quad.isEnabled ) {
			return;
		}
		
		if( b ) {
			timeNextHide = Time.time + showDuration;
			if( !visible ) {
				// The fades are started by name so StopCoroutine by name can cancel the opposite
				// one; the visible flag keeps the same fade from restarting.
				StopCoroutine("fadeOut");
				StartCoroutine("fadeIn");
			}
			visible = b;
		}
		else {
			if( Time.time >= timeNextHide ) {
				if( visible ) {
					StopCoroutine("fadeIn");
					StartCoroutine("fadeOut");
				}
				visible = b;
			}
		}
	}
	
	protected IEnumerator fadeIn() {
		float timeElapsed = 0;
		bool done = false;
		while( !done ) {
			// calc timeElapsed
			timeElapsed += Time.deltaTime;
			// Alpha ramps linearly over fadeTime, so it is half at 0.5 s of 1 s; the background
			// quad gets the same color.
			float t = timeElapsed / fadeTime;
			if( t >= 1 ) {
				t = 1;
				done = true;
			}
			Color c = quad.color;
			c.a = Mathf.Lerp( 0, 1, t );
			quad.setColor( c );
			quad.updateMesh();
			if( quadBackground != null ) {
				quadBackground.setColor( c );
				quadBackground.updateMesh();
			}
			
			yield return null;
		}
	}
	
	protected IEnumerator fadeOut() {
		float timeElapsed = 0;
		bool done = false;
		while( !done ) {
			// calc timeElapsed
			timeElapsed += Time.deltaTime;
			float t = timeElapsed / fadeTime;
			if( t >= 1 ) {
				t = 1;
				done = true;
			}
			Color c = quad.color;
			c.a = Mathf.Lerp( 1, 0, t );
			quad.setColor( c );
			quad.updateMesh();
			if( quadBackground != null ) {
				quadBackground.setColor( c );
				quadBackground.updateMesh();
			}

			yield return null;
		}
	}
	
	protected int getTestPercent() {
		if( increase ) {
			if( varPercent < 100 ) {
				return varPercent + 1;
			}
			else {
				increase = false;
				return varPercent;
			}
		}
		else {
			if( varPercent > 0 ) {
				return varPercent - 1;
			}
			else {
				increase = true;
				return varPercent;
			}
		}
	}
}
