using UnityEngine;

[RequireComponent(typeof(Rigidbody2D), typeof(AudioSource))]
public class Pin : MonoBehaviour
{
    [SerializeField] private GameObject Upright;    // Reference to the upright pin GameObject
    [SerializeField] private GameObject Toppled;    // Reference to the toppled pin GameObject

    public bool IsToppled { get; private set; }     // Status determining if the pin has been toppled

    private Rigidbody2D Rigidbody;                  // Rigidbody attached to this Pin

    private void Awake() 
    {
        Rigidbody = GetComponent<Rigidbody2D>();
    }

    private void OnEnable() 
    {
        IsToppled = false;

        Upright.SetActive(true);
        Toppled.SetActive(false);
    }

    ///<summary>Resets the pin after a Ball has fallen from the bowling alley, preparing it for a new game.</summary>
    public void Reset() 
    {
        gameObject.SetActive(true);

        Rigidbody.velocity = Vector2.zero;
        Rigidbody.angularVelocity = 0;

        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        this.Untopple();
    }

    ///<summary>Topples this Pin.</summary>
    public void Topple()
    {
        GetComponent<AudioSource>().Play();
        
        IsToppled = true;

        Upright.SetActive(false);
        Toppled.SetActive(true);
    }

    ///<summary>Restores this Pin to its initial upright status.</summary>
    private void Untopple()
    {
        IsToppled = false;

        Upright.SetActive(true);
        Toppled.SetActive(false);
    }
}
