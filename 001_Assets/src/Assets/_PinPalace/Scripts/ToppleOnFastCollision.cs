using UnityEngine;

/// <summary>
///  If a game object with a collider comes into contact with the object holding 
///  this class, the relative speed of the collision will be checked against
///  a threshold value to determine if this pin should tip over.
/// </summary>
[RequireComponent (typeof(Collider2D))]
public class ToppleOnFastCollision : MonoBehaviour
{
    [SerializeField] private float ToggleSpeedThreshold;        // Collision threshold to determine if the object has toppled
    
    private float ToggleThreshold;

    private Pin Pin;

    private void Awake() 
    {
        this.ToggleThreshold = this.ToggleSpeedThreshold * this.ToggleSpeedThreshold;

        this.Pin = GetComponentInParent<Pin>();
    }

    ///<summary>Detects a collision and checks if the collision satisifies the conditions to topple the held object.</summary>
    private void OnCollisionEnter2D(Collision2D collision) 
    {
        float currentVelocity = collision.relativeVelocity.sqrMagnitude;

        if (currentVelocity > this.ToggleThreshold)
            Pin.Topple();
    }
}
