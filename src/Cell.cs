using UnityEngine;

/// <summary>
/// A cell of the board; once infected it spreads to an orthogonal neighbour every spreadTime
/// seconds.
/// </summary>
public class Cell : MonoBehaviour
{
    [HideInInspector] public bool infected = false;
    [HideInInspector] public bool dead = false;
    [SerializeField] float spreadTime;

    public void Infect()
    {
        infected = true;
        Invoke("Spread", spreadTime);
    }

    void Spread()
    {
        // Self-scheduling loop: an infected cell keeps spreading until the round ends.
        Invoke("Spread", spreadTime);

        GameManager.instance.SpreadWarn();
        GameManager.instance.InfectAdjacent(transform.position.x, transform.position.y);
    }
}
