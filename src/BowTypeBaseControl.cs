/*
 * Base for shooting weapons: SetPool stores the pool that subclasses draw from, and Shot, which
 * BowArrowState polls each frame, returns false unless overridden.
 */
using UnityEngine;

/// <summary>
/// 射击类武器，比如弓箭和水矛的控制基类。
/// </summary>
public class BowTypeBaseControl : MonoBehaviour
{
	protected BowTypePool pool;

	void Start ()
	{
	
    }
	
	void Update ()
	{
	
    }

    public virtual void SetPool(BowTypePool pool)
    {
        this.pool = pool;
    }

    public virtual bool Shot()
    {
        return false;
    }
}
