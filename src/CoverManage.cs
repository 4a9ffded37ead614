using UnityEngine;

/// <summary>
/// A protective cover that is hidden when its joint breaks and shown again when the life event
/// fires with no lives left.
/// </summary>
public class CoverManage : MonoBehaviour
{
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        GameVar.lifeEvent += new GameVar.LifeHandler(ActiveCover);
    }

    void OnJointBreak(float breakForce)
    {
        transform.gameObject.active = false;
    }
    /// <summary>
    /// Actives the cover.
    /// </summary>
    void ActiveCover()
    {
        if (GameVar.GetLife() <= 0)
        {
            transform.gameObject.active = true;
        }
    }
}
