using UnityEngine;

/// <summary>
/// Enemy bullet. It only leaves marks on terrain and applies no damage in this script.
/// </summary>
public class EnemyBulletController : MonoBehaviour {

    Vector3 startPos;

    [SerializeField]
    float damage = 260;

    [SerializeField]
    float range = 10;

    bool isActive = true;

	// Use this for initialization
	void Start ()
    {
        startPos = transform.position;
        isActive = true;
        // Lives 0.3 seconds, so only surfaces near the muzzle get a mark.
        Destroy(gameObject, 0.3f);
	}
	
	// Update is called once per frame
	void Update ()
    {
        
	}

    /// <summary>
    /// OnTriggerEnter is called when the Collider other enters the trigger.
    /// </summary>
    /// <param name="other">The Collider other that enters the trigger.</param>
    void OnTriggerEnter(Collider other)
    {
        // Stops a second surface from getting a mark after the first hit.
        if (!isActive) return;

        if (other.gameObject.tag == "Ground" || other.gameObject.tag == "Obstacle")
        {
            isActive = false;
            var col = other.gameObject.GetComponent<Collider>();

            // The ray starts half a unit ahead of the spawn point and is tested only against the
            // collider just touched.
            Ray ray = new Ray(startPos + transform.forward * 0.5f, transform.forward);

            RaycastHit hit;

            if (col.Raycast(ray, out hit, 100f))
            {
                GameController.DrawBulletEffect(hit.point, hit.normal);
            }

           
            gameObject.SetActive(false);
        }
    }

    #region Properties
    public float Damage
    {
        get { return damage; }
        set { damage = value; }
    }


    public float Range
    {
        get { return range; }
        set { range = value; }
    }
    #endregion
       
}
