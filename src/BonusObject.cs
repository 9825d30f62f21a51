/*
 * When a collider tagged Pigeon enters its 2D trigger, it runs the overridable pickup hook, then
 * destroys itself.
 */
using UnityEngine;

public class BonusObject : DestructableWithEffectObject
{
    public float pooValue = 0.3f;

    protected virtual void OnPickupAction()
    {

    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Pigeon")
        {
            OnPickupAction();
            Destroy(gameObject);
        }
    }
}
