using UnityEngine;

/// <summary>
/// Eats the level turn by turn: each end of turn it advances along z, and the blocks it passes go
/// with it, so a player left behind falls.
/// </summary>
public class WorldCollider : MonoBehaviour
{
    public bool m_Moving;
    [SerializeField]
    private float distancePerTurn = 1f;
    [SerializeField]
    private float speed = 2f;

    private float targetZ;

    void Start()
    {
        targetZ = transform.position.z;
    }

    void Update()
    {
        // Stops a frame after arriving, so whatever it took on the way is gone by then.
        if (m_Moving && transform.position.z == targetZ)
        {
            m_Moving = false;
        }
        else if (m_Moving)
        {
            Vector3 target = new Vector3(transform.position.x, transform.position.y, targetZ);
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }

    public void EndTurn()
    {
        targetZ += distancePerTurn;
        m_Moving = true;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.GetComponent<Cube>() != null)
        {
            Destroy(other.gameObject);
        }
    }
}
